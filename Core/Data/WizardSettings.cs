using System.Collections.Generic;

namespace Core.Data
{
    public class WizardSettings
    {

        /// <summary>
        /// Načini nazivanja oznake tačke
        /// </summary>
        public List<PointOutputMarkingsDescription> PointOutputMarkings { get; set; }

        /// <summary>
        /// Pomjeranje teksta od tačke na X osi
        /// </summary>
        public decimal PointMarkingsX { get; set; }

        /// <summary>
        /// Pomjeranje teksta od tačke na Y osi
        /// </summary>
        public decimal PointMarkingsY { get; set; }

        /// <summary>
        /// Layer u kojem će se tačke nalaziti
        /// </summary>
        public string Layer { get; set; }

        /// <summary>
        /// Mod crtanja
        /// </summary>
        public string DrawingMode { get; set; }

        /// <summary>
        /// Starts with an empty label list, so callers can add to it without a null check.
        /// </summary>
        public WizardSettings()
        {
            this.PointOutputMarkings = new List<PointOutputMarkingsDescription>();
        }

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later changes to that list show
        /// up here. A null list is stored as null.
        /// </summary>
        public WizardSettings(List<PointOutputMarkingsDescription> pointOutputMarkings, decimal pointMarkingsX, decimal pointMarkingsY, string layer, string drawingMode)
        {
            this.PointOutputMarkings = pointOutputMarkings;
            this.PointMarkingsX = pointMarkingsX;
            this.PointMarkingsY = pointMarkingsY;
            this.Layer = layer;
            this.DrawingMode = drawingMode;
        }
    }
}
