/*
 * Holds, as plain settable properties with no checks, the options for one named import: delimiter,
 * comment marker, source column names, counter values and nested WizardSettings.
 */
namespace Core.Data
{
    public class ImportConfiguration
    {
        public string Name { get; set; }
        public char Delimiter { get; set; }
        public string CommentChar { get; set; }
        public string XColumn { get; set; }
        public string YColumn { get; set; }
        public string ZColumn { get; set; }
        public string TitleColumn { get; set; }
        public string DescriptionColumn { get; set; }
        /// <summary>
        /// CounterUse is a flag that nothing in this class ties to the other counter properties.
        /// </summary>
        public bool CounterUse { get; set; }
        public string CounterPrefix { get; set; }
        public int CounterStart { get; set; }
        public int CounterStep { get; set; }
        public string CounterSufix { get; set; }
        /// <summary>
        /// Settings stays null until assigned, because the class declares no constructor.
        /// </summary>
        public WizardSettings Settings { get; set; }
    }
}
