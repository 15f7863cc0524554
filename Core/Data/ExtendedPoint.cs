namespace Core.Data
{
    /// <summary>
    /// One imported point: its coordinates, the title written beside it and its description.
    /// </summary>
    public class ExtendedPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
