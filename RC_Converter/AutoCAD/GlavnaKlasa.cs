/*
 * Registers the AutoCAD commands RC_Import and RC_Export; each command creates a new importer or
 * exporter and runs it.
 */
using Autodesk.AutoCAD.Runtime;

namespace RC_Converter
{
    public class GlavnaKlasa
    {
        // https://help.autodesk.com/view/OARX/2019/ENU/?guid=GUID-89ADF3A0-094D-442A-91F5-FCC22A9D6393
        public string extension;

        [CommandMethod("RC_Import")]
        public void RC_Import()
        {
            Import import_ = new Import();
            import_.Run();
        }

        [CommandMethod("RC_Export")]
        public void RC_Export()
        {
            Export export_ = new Export();
            export_.Run();
        }
    }
}
