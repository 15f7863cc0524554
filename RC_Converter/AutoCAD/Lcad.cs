/*
 * Builds managed strings from two Litecad64.dll calls: PropGetStr2 returns a property's length,
 * then PropGetChar reads characters by index, so they come from the most recent PropGetStr2 call.
 */
using System;
using System.Runtime.InteropServices;

public static partial class Lcad {
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetStr2", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int PropGetStr2(IntPtr hObject, int idProp);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetChar", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int PropGetChar(int iChar);

    public static string PropGetStr(IntPtr hObject, int idProp) {
        int nLen = PropGetStr2(hObject, idProp);
        // A length of zero or less returns an empty string without calling PropGetChar.
        if (nLen > 0) {
            int i;
            int chChar;
            char[] chPtr = new Char[nLen];
            for (i = 0; i < nLen; i++) {
                chChar = PropGetChar(i);
                chPtr[i] = Convert.ToChar(chChar);
            }
            return new string(chPtr);
        }
        return "";
    }
}
