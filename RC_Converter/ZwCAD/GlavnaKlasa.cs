/*
 * Registers the RC_Import and RC_Export commands in ZwCAD. Each command creates a fresh Import or
 * Export object and calls its Run, so no state carries over from one command run to the next.
 */
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Interop;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using System.Windows;
using Legacy = System.Windows.Forms;

namespace RC_Converter
{
    public class GlavnaKlasa
    {
        public string extension;

        [CommandMethod("RC_Import")]
        public void RC_Import()
        {
            Import Import= new Import();
            Import.Run();
        }

        [CommandMethod("RC_Export")]
        public void RC_Export()
        {
            Export Export = new Export();
            Export.Run();
        }
    }
}
