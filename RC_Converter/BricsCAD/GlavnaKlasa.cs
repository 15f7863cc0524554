using Teigha.Runtime;

namespace RC_Converter
{
    /// <summary>
    /// Registers the import command; this build has no export.
    /// </summary>
    public class GlavnaKlasa
    {
        [CommandMethod("RC_Import")]
        public void RC_Import()
        {
            Import import_ = new Import();
            import_.Run();
        }
    }
}
