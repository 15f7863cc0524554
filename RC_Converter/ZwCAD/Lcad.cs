/*
 * Declares entry points of the native Litecad64 library and reads a string property through them.
 * PropGetStr2 returns the length, then each character is fetched by its index, and a length of
 * zero or less yields an empty string.
 */
using System;
using System.Runtime.InteropServices;

using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;

public static partial class Lcad
{
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetStr2", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int PropGetStr2(IntPtr hObject, int idProp);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetChar", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int PropGetChar(int iChar);

    public static string PropGetStr(IntPtr hObject, int idProp)
    {
        int len = PropGetStr2(hObject, idProp);
        if (len > 0)
        {
            int i; int iChar;
            char[] chars = new char[len];
            for (i = 0; i < len; i++)
            {
                // PropGetChar is given only the index, so it is called right after PropGetStr2,
                // once for each position in order.
                iChar = PropGetChar(i);
                chars[i] = Convert.ToChar(iChar);
            }
            return new string(chars);
        }
        else
            return "";
    }
}
