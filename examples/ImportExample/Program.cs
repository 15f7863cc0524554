/*
 * Example host: gives the controller three layer names, shows the wizard, then prints to the
 * console the result, each imported point, the chosen layer, drawing mode and offsets, and each
 * text marking.
 */
using System;
using Core;
using Core.Data;

namespace ImportExample
{
    /// <summary>
    /// The host drawing program's part: hands over its layers, opens the import wizard and reads
    /// what it gives back.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms dialogs need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ImportWizardController controller = ImportWizardController.Instance();
            // The layers are set before the dialog opens, so the pages list them when they are set
            // up.
            controller.Layers = new string[] { "0", "Tacke", "Oznake" };
            controller.ShowWizardDialog();

            Console.WriteLine("WizardResult: " + controller.WizardResult);
            // Points may be null and is checked first; the settings are printed either way.
            if (controller.Points != null)
                foreach (ExtendedPoint point in controller.Points)
                    Console.WriteLine("Point {0}: X={1} Y={2} Z={3} {4}", point.Title, point.X, point.Y, point.Z, point.Description);

            WizardSettings settings = controller.Settings;
            Console.WriteLine("Layer: {0}, DrawingMode: {1}, offset X={2} Y={3}", settings.Layer, settings.DrawingMode, settings.PointMarkingsX, settings.PointMarkingsY);
            foreach (PointOutputMarkingsDescription marking in settings.PointOutputMarkings)
                Console.WriteLine("Text: {0}, height {1}, style {2}, layer {3}", marking.Title, marking.TextHeight, marking.TextStyle, marking.Layer);
        }
    }
}
