/*
 * Drives a five-page import wizard through one shared instance: it checks its inputs, shows the
 * form, and offers steps that read and fill pages fetched by index from the Wizard given to
 * SetWizard. File data goes from FileImportEngine into the column-format grid. Rows become
 * ExtendedPoint objects through column names such as "Col. 3" stored in the current
 * ImportConfiguration, which ConfigurationEngine saves and loads under the user's application-data
 * folder. The configuration, settings, layers, parsed points with their counts, and the last file,
 * delimiter and comment read are kept between calls. SetWizard, SetWizardForm and Layers must be
 * set first.
 */
using CustomControls.Wizard;
using Core.Wizard_Steps;
using Core.Data;
using System.Collections.Generic;
using System.IO;
using Core.Properties;
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

namespace Core
{
    public class ImportWizardController
    {
        /// <summary>
        /// prevDelimiter starts equal to the engine's delimiter and prevComment starts null. The
        /// first LoadDataFromFile therefore reads the file, since the comment no longer matches.
        /// </summary>
        private ImportWizardController()
        {
            fileEngine = new FileImportEngine();
            configEngine = new ConfigurationEngine();
            prevDelimiter = fileEngine.Delimiter;
        }

        /// <summary>
        /// Static, so every instance and the ConfigurationFolderPath property share it;
        /// ShowWizardDialog hands it to the configuration engine on each show.
        /// </summary>
        public static string configurationFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SRB_Strings_Resources.RoadCAD);


        private Wizard wizard;
        private WizardForm form;
        private FileImportEngine fileEngine;
        private ConfigurationEngine configEngine;
        private List<string> layers;
        private DialogResult wizardResult;
        private IList<ExtendedPoint> points;
        private int successes;
        private int fails;

        //Singleton
        private static ImportWizardController controller;
        /// <summary>
        /// Created on first call and reused afterwards, so configuration, layers and points carry
        /// over between wizard runs; ResetController clears only the last-read markers.
        /// </summary>
        public static ImportWizardController Instance()
        {
            if (controller == null) controller = new ImportWizardController();
            return controller;
        }

        private string defaultLayer = "0";
        private string defaultStyle = "Standard";
        public static string Language = "en";
        private string[] styles = { "Standard", SRB_Strings_Resources.Novi1, SRB_Strings_Resources.Novi2 };
        private WizardSettings settings = new WizardSettings();
        private ImportConfiguration currentConfiguration = new ImportConfiguration();

        /// <summary>
        /// Inputs of the last file read; LoadDataFromFile compares against them to decide whether
        /// to read again.
        /// </summary>
        private string prevFileName = "";
        private char prevDelimiter;
        private string prevComment;

        /// <summary>
        /// All missing inputs are gathered before throwing, so null layers plus an empty default
        /// style give one ArgumentException with two lines. The dialog's result is kept for
        /// WizardResult.
        /// </summary>
        public void ShowWizardDialog()
        {
            string message = "";
            if (defaultStyle == "") message += "Default style missing!\n";
            if (defaultLayer == "") message += "Default layer missing!\n";
            if (layers == null) message += "Layer collection can't be empty!\n";
            if (styles == null) message += "Styles colection can't be emtpy!\n";
            if (configurationFolderPath == "") message += "Configuration folder path is missing!\n";
            configEngine.configFolder = configurationFolderPath;
            if(message == "")
            {
                // The first page lists the folder on Load, so it must exist by then.
                Directory.CreateDirectory(configurationFolderPath);
                WizardForm main = new WizardForm();
                wizardResult = main.ShowDialog();
            }
            else
            {
                throw new ArgumentException(message);
            }
        }

        public void LoadDataFromFile()
        {
            // Pages are fixed by index: 0 file browse, 1 column format, 2 column association, 3
            // output parameters, 4 final settings. Each page step here relies on this order.
            FileBrowsePage fileBrowser = (FileBrowsePage)wizard.GetPage(0);
            ColumnFormatPage columnFormat = (ColumnFormatPage)wizard.GetPage(1);
            string fileName = fileBrowser.FileName;
            // The file is read again only when the file, delimiter or comment has changed.
            // Returning to the page with the same inputs keeps the grid and the associations
            // already made. After a read, the markers are updated and the association page gets
            // the new table.
            if (fileName != prevFileName || fileEngine.Delimiter != prevDelimiter || fileEngine.Comment != prevComment)
            {
                DataTable fileData = fileEngine.ReadFileAsDT(fileName);
                columnFormat.SetGridData(fileData);
                prevFileName = fileName;
                prevDelimiter = fileEngine.Delimiter;
                prevComment = fileEngine.Comment;
                SetAssociationsWizardPage();
            }
        }

        public void SetUpWizardForConfigEdit()
        {
            FileBrowsePage fileBrowser = (FileBrowsePage)wizard.GetPage(0);
            ColumnFormatPage columnFormat = (ColumnFormatPage)wizard.GetPage(1);
            ColumnAssociationPage columnAssociation = (ColumnAssociationPage)wizard.GetPage(2);
            OutputParametersPage outputParams = (OutputParametersPage)wizard.GetPage(3);
            FinalSettingsPage finalSettings = (FinalSettingsPage)wizard.GetPage(4);

            string configName = fileBrowser.GetConfigName();
            // Replaces the current configuration and settings wholesale, so earlier changes to the
            // previous configuration object are dropped.
            currentConfiguration = configEngine.ReadConfiguration(configName);
            settings = currentConfiguration.Settings;

            // Runs before the pages set up, so the layers named by the loaded settings are in the
            // list those pages offer.
            ValidateLayers();

            columnFormat.SetUpForConfiguration();
            columnAssociation.SetUpForConfiguration();
            outputParams.SetUpForConfiguration();
            finalSettings.SetUpForConfiguration();
        }

        public void SetAssociationsWizardPage()
        {
            ColumnFormatPage columnFormat = (ColumnFormatPage)wizard.GetPage(1);
            ColumnAssociationPage columnAssociation = (ColumnAssociationPage)wizard.GetPage(2);
            // The association page is refreshed only once FirstRun is false; until then it is left
            // alone.
            if (!columnAssociation.FirstRun)
            {
                columnAssociation.SetMainGrid(columnFormat.GetDataTable());
                columnAssociation.RefreshAssociationsGrid();
            }
        }

        public void SetOutputWizardPage()
        {
            OutputParametersPage outPage = (OutputParametersPage)wizard.GetPage(3);
            outPage.TextStyles = styles;
            // The page gets an array copy, so it cannot alter the controller's layer list.
            outPage.Layers = layers.ToArray();
            outPage.RefreshPage();
        }

        public void ConfigureFinalPage()
        {
            FinalSettingsPage finalPage = (FinalSettingsPage)wizard.GetPage(4);
            finalPage.SetLayers(layers.ToArray());
        }

        /// <summary>
        /// Only the column-format page contributes here: the engine's delimiter and comment are
        /// copied into the configuration that SaveConfig writes.
        /// </summary>
        public void FillConfigSettings(WizardStepPage page)
        {
            if (page is ColumnFormatPage)
            {
                currentConfiguration.Delimiter = fileEngine.Delimiter;
                currentConfiguration.CommentChar = fileEngine.Comment;
            }
        }

        public void ParseCoordinatesForPointObjects()
        {
            ColumnFormatPage columnFormat = (ColumnFormatPage)wizard.GetPage(1);
            points = new List<ExtendedPoint>();
            DataTable fileData = columnFormat.GetDataTable();
            int xCol = -1;
            // The number after the last space of the stored column name, minus one: "Col. 3"
            // becomes index 2, "Col. 12" index 11. A null name leaves the column unmapped at -1.
            if (currentConfiguration.XColumn != null) xCol = Convert.ToInt32(currentConfiguration.XColumn.Substring(currentConfiguration.XColumn.LastIndexOf(' ') + 1)) - 1;
            int yCol = -1;
            if(currentConfiguration.YColumn != null) yCol= Convert.ToInt32(currentConfiguration.YColumn.Substring(currentConfiguration.YColumn.LastIndexOf(' ') + 1)) - 1;
            int zCol = -1;
            if(currentConfiguration.ZColumn != null) zCol = Convert.ToInt32(currentConfiguration.ZColumn.Substring(currentConfiguration.ZColumn.LastIndexOf(' ') + 1)) - 1;
            int titleCol = -1;
            if(currentConfiguration.TitleColumn != null) titleCol = Convert.ToInt32(currentConfiguration.TitleColumn.Substring(currentConfiguration.TitleColumn.LastIndexOf(' ') + 1)) - 1;
            int descCol = -1;
            if(currentConfiguration.DescriptionColumn != null) descCol = Convert.ToInt32(currentConfiguration.DescriptionColumn.Substring(currentConfiguration.DescriptionColumn.LastIndexOf(' ') + 1)) - 1;
            // The counts restart on each parse, so they describe only this run.
            successes = 0;
            fails = 0;
            foreach (DataRow row in fileData.Rows)
            {
                // A row that fails any conversion is counted in fails and skipped, and parsing
                // goes on. For rows with X values "1.5" and "abc", one point is made and fails
                // ends at 1. An unmapped X or Y, at index -1, makes every row fail. Numbers use
                // InvariantCulture, so '.' is the decimal separator whatever the system locale.
                try
                {
                    ExtendedPoint newPoint = new ExtendedPoint();
                    newPoint.X = Convert.ToDouble(row[xCol], CultureInfo.InvariantCulture);
                    newPoint.Y = Convert.ToDouble(row[yCol], CultureInfo.InvariantCulture);
                    if (zCol != -1) newPoint.Z = Convert.ToDouble(row[zCol], CultureInfo.InvariantCulture);
                    // With no title column (counter titles) the title is left for the counter.
                    if (titleCol != -1) newPoint.Title = row[titleCol].ToString();
                    if (descCol != -1) newPoint.Description = row[descCol].ToString();
                    points.Add(newPoint);
                    successes++;
                }
                catch(Exception)
                {
                    fails++;
                }
            }
        }

        /// <summary>
        /// Needs the points from ParseCoordinatesForPointObjects. With the counter on, titles are
        /// overwritten in point order: prefix "P", start 10, step 5 and an empty suffix give P10,
        /// P15, P20. Failed rows take no number.
        /// </summary>
        public void ParseAdditionalInfoForPointObjects()
        {
            ColumnFormatPage columnFormat = (ColumnFormatPage)wizard.GetPage(1);
            DataTable fileData = columnFormat.GetDataTable();
            if (points == null) throw new InvalidOperationException("Points collection is null, run ParseCoordinatesForPointObjects() first!");
            if(currentConfiguration.CounterUse)
            {
                int currentNumber = currentConfiguration.CounterStart;
                for (int i = 0; i < points.Count; i++)
                {
                    points[i].Title = currentConfiguration.CounterPrefix + currentNumber + currentConfiguration.CounterSufix;
                    currentNumber += currentConfiguration.CounterStep;
                }
            }
        }

        /// <summary>
        /// An existing name prompts before overwriting, with No as the default button, and the
        /// existence check ignores case. Answering No returns without the success message. Only an
        /// IOException becomes an error message; other exceptions reach the caller.
        /// </summary>
        public void SaveConfig()
        {
            try
            {
                if (configEngine.CheckExistingConfiguration(currentConfiguration.Name))
                {
                    if (MessageBox.Show(SRB_Strings_Resources.Konfiguracija_sa_ovim_nazivom_već_postoji_ + SRB_Strings_Resources.Da_li_ste_sigurni_da_želite_presnimiti_konfiguraciju, SRB_Strings_Resources.Upozorenje, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        configEngine.SaveConfiguration(currentConfiguration);
                    }
                    else return;
                }
                else
                {
                    configEngine.SaveConfiguration(currentConfiguration);
                }
                MessageBox.Show(SRB_Strings_Resources.Konfiguracija_je_uspješno_snimljena, SRB_Strings_Resources.Snimanje_konfiguracije, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            } 
            catch(IOException)
            {
                MessageBox.Show(SRB_Strings_Resources.Greška_pri_snimanju_konfiguracije, SRB_Strings_Resources.Greška, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// With a configuration supplied, the file is read again using the stored delimiter,
        /// comment and columns rather than the grid, and that delimiter and comment stay on the
        /// engine for later reads. Without one, the points from the earlier parse steps stand.
        /// Either way, a completed run closes the form, reports the counts and clears the last-read
        /// markers.
        /// </summary>
        public void FinishWizard(bool configSupplied)
        {
            if (configSupplied)
            {
                FileBrowsePage fileBrowser = (FileBrowsePage)wizard.GetPage(0);
                string configName = fileBrowser.GetConfigName();
                points = new List<ExtendedPoint>();
                ImportConfiguration currentConfig = configEngine.ReadConfiguration(configName);
                settings = currentConfig.Settings;

                fileEngine.Delimiter = currentConfig.Delimiter;
                fileEngine.Comment = currentConfig.CommentChar;

                string counterPrefix = currentConfig.CounterPrefix;
                string counterSuffix = currentConfig.CounterSufix;

                DataTable fileData = fileEngine.ReadFileAsDT(fileBrowser.FileName);
                int xCol = Convert.ToInt32(currentConfig.XColumn.Substring(currentConfig.XColumn.LastIndexOf(' ') + 1)) - 1;
                int yCol = Convert.ToInt32(currentConfig.YColumn.Substring(currentConfig.YColumn.LastIndexOf(' ') + 1)) - 1;
                int zCol = -1;
                if(currentConfig.ZColumn != null) zCol = Convert.ToInt32(currentConfig.ZColumn.Substring(currentConfig.ZColumn.LastIndexOf(' ') + 1)) - 1;
                int titleCol = -1;
                if(currentConfig.TitleColumn != null) titleCol = Convert.ToInt32(currentConfig.TitleColumn.Substring(currentConfig.TitleColumn.LastIndexOf(' ') + 1)) - 1;
                int descCol = -1;
                if(currentConfig.DescriptionColumn != null) descCol = Convert.ToInt32(currentConfig.DescriptionColumn.Substring(currentConfig.DescriptionColumn.LastIndexOf(' ') + 1)) - 1;
                successes = 0; 
                fails = 0;
                foreach (DataRow row in fileData.Rows)
                {
                    try
                    {
                        ExtendedPoint newPoint = new ExtendedPoint();
                        newPoint.X = Convert.ToDouble(row[xCol], CultureInfo.InvariantCulture);
                        newPoint.Y = Convert.ToDouble(row[yCol], CultureInfo.InvariantCulture);
                        if (zCol != -1) newPoint.Z = Convert.ToDouble(row[zCol], CultureInfo.InvariantCulture);
                        // Here the counter prefix and suffix wrap the file's own title value:
                        // prefix "P", title "7" and suffix "a" give "P7a". No counter numbers are
                        // made.
                        if (titleCol != -1) newPoint.Title = counterPrefix + row[titleCol].ToString() + counterSuffix;
                        if (descCol != -1) newPoint.Description = row[descCol].ToString();
                        points.Add(newPoint);
                        successes++;
                    }
                    catch (Exception)
                    {
                        // Unlike the grid parse, the first bad row ends the run. The error is
                        // shown, points keeps the rows read so far, and the form stays open
                        // without a reset.
                        fails++;
                        MessageBox.Show(SRB_Strings_Resources.Message_Error_LoadFile, "RoadCAD", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            form.Close();
            MessageBox.Show(SRB_Strings_Resources.Uspješno_konvertovano_ + successes + SRB_Strings_Resources._redova_Broj_redova_sa_greškama_ + fails, SRB_Strings_Resources.Rezultati, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            form.DialogResult = DialogResult.OK;
            ResetController();
        }

        private void ValidateLayers()
        {
            // Adds each marking layer, and the selected layer, that the list lacks, matching
            // exactly and case-sensitively. Two markings on the same missing layer add it once,
            // because the second check finds the first addition.
            foreach (PointOutputMarkingsDescription description in settings.PointOutputMarkings)
            {
                bool exists = false;
                foreach (string layer in layers)
                {
                    if (layer == description.Layer)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists) layers.Add(description.Layer);
            }

            bool selLayerExists = false;
            foreach (string layer in layers)
            {
                if (layer == settings.Layer)
                {
                    selLayerExists = true;
                    break;
                }
            }
            if (!selLayerExists) layers.Add(settings.Layer);
        }

        /// <summary>
        /// Clears only the last-read markers so the next LoadDataFromFile reads again. '\0' and ""
        /// differ from the engine's delimiter and comment unless those were set to them.
        /// Configuration, settings, layers and points are kept.
        /// </summary>
        public void ResetController()
        {
            prevFileName = "";
            prevComment = "";
            prevDelimiter = '\0';
        }

        public void SetWizard(Wizard controllerWizard)
        {
            wizard = controllerWizard;
        }

        public void SetWizardForm(WizardForm wizardForm)
        {
            form = wizardForm;
        }

        #region Properties

        public FileImportEngine FileEngine
        {
            get { return fileEngine; }
            set { fileEngine = value; }
        }

        public ConfigurationEngine ConfigEngine
        {
            get { return configEngine; }
            set { configEngine = value; }
        }

        public string[] Layers
        {
            // The getter returns a copy and the setter copies into a new list, so later changes to
            // either array do not reach the controller.
            get { return layers.ToArray(); }
            set
            {
                layers = new List<string>();
                layers.AddRange(value);
            }
        }

        public string[] Styles
        {
            get { return styles; }
            set { styles = value; }
        }

        public string DefaultLayer
        {
            get { return defaultLayer; }
            set { defaultLayer = value; }
        }

        public string DefaultStyle
        {
            get { return defaultStyle; }
            set { defaultStyle = value; }
        }

        public DialogResult WizardResult
        {
            get { return wizardResult; }
            set { wizardResult = value; }
        }

        /// <summary>
        /// Wraps the static field, so setting it on this instance changes the folder for all later
        /// shows.
        /// </summary>
        public string ConfigurationFolderPath
        {
            get { return configurationFolderPath; }
            set { configurationFolderPath = value; }
        }

        public WizardSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public IList<ExtendedPoint> Points
        {
            get { return points; }
            set { points = value; }
        }

        public ImportConfiguration CurrentConfiguration
        {
            get { return currentConfiguration; }
            set { currentConfiguration = value; }
        }
        #endregion
    }
}
