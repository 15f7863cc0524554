/*
 * Describes one point marking as a title with its text height, text style and layer, all kept in
 * plain settable properties.
 */
namespace Core.Data
{
    public class PointOutputMarkingsDescription
    {

        /// <summary>
        /// Leaves the strings null and TextHeight at zero until they are set.
        /// </summary>
        public PointOutputMarkingsDescription() { }

        /// <summary>
        /// Copies each argument as given.
        /// </summary>
        public PointOutputMarkingsDescription(string title, decimal textHeight, string textStyle, string layer)
        {
            this.Title = title;
            this.TextHeight = textHeight;
            this.TextStyle = textStyle;
            this.Layer = layer;
        }

        public string Title { get; set; }
        public decimal TextHeight { get; set; }
        public string TextStyle { get; set; }
        public string Layer { get; set; }
    }
}
