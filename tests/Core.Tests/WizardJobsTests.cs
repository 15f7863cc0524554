/*
 * Drives the import wizard as a user would. Each test opens WizardForm on a small comma-separated
 * points file, steps through the pages with PerformNext, sets their controls and presses Finish.
 * It then checks the controller's points and settings and the saved configuration files. Answer
 * closes the modal dialogs the wizard opens and records their captions. The constructor resets the
 * controller from Instance() and creates a fresh temp folder, which Dispose removes together with
 * the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using Core.Data;
using Core.Wizard_Steps;
using CustomControls.Wizard;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The import jobs as a user does them, through WizardForm and its pages.
/// </summary>
public class WizardJobsTests : IDisposable
{
	private string folder = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));
	private ImportWizardController ctrl = ImportWizardController.Instance();
	private WizardForm form;
	private Wizard wizard;
	private string file;

	public WizardJobsTests()
	{
		Directory.CreateDirectory(folder);
		file = Path.Combine(folder, "points.txt");
		// One '#' header line and two points, each with title, X, Y, Z and description.
		File.WriteAllText(file, "# header\nT1, 100.5, 200.25, 10, kota\nT2, 101, 201, 11, most\n");
		ctrl.ConfigEngine.configFolder = folder;
		ctrl.Layers = new string[] { "0", "Tacke" };
		ctrl.Settings = new WizardSettings();
		ctrl.CurrentConfiguration = new ImportConfiguration();
		ctrl.ResetController();
		// A new engine keeps no delimiter or comment from an earlier test.
		ctrl.FileEngine = new FileImportEngine();
	}

	public void Dispose()
	{
		// Every test opens a form through OpenWithFile, so form is set by the time this runs.
		form.Dispose();
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// Runs the action, answering each modal dialog it opens; returns the dialogs' captions.
	/// </summary>
	internal static List<string> Answer(DialogResult answer, Action action)
	{
		List<string> captions = new List<string>();
		// A Windows Forms timer ticks on the UI thread, so it still fires inside the message loop
		// of a ShowDialog call while action waits for it.
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			// The list is copied because closing a dialog changes OpenForms. Setting DialogResult
			// closes the modal form with that answer.
			foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
				if (open.Modal) { captions.Add(open.Text); open.DialogResult = answer; }
		};
		timer.Start();
		// The timer stops even if action throws, so dialogs opened later are left alone.
		try { action(); } finally { timer.Stop(); }
		return captions;
	}

	private T Find<T>(Control parent, string name) where T : Control
	{
		// Searches nested controls and takes the first match; a missing name throws
		// IndexOutOfRangeException.
		return (T)parent.Controls.Find(name, true)[0];
	}

	private void OpenWithFile()
	{
		form = new WizardForm();
		form.Show();
		wizard = (Wizard)form.Controls[0];
		FileBrowsePage browse = (FileBrowsePage)wizard.GetPage(0);
		// Sets the private fileName by reflection as well as the visible address box.
		typeof(FileBrowsePage).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(browse, file);
		Find<TextBox>(browse, "txt_FileAddress").Text = file;
	}

	private void ChooseConfiguration(string name)
	{
		ComboBox configs = Find<ComboBox>(wizard.GetPage(0), "cbx_ConfigName");
		configs.SelectedItem = name;
	}

	private void Finish()
	{
		Find<Button>(wizard, "btn_Finish").PerformClick();
	}

	private void WalkNewImport(bool save)
	{
		OpenWithFile();
		wizard.PerformNext();
		ColumnFormatPage format = (ColumnFormatPage)wizard.GetPage(1);
		// No comment marker is set yet, so the header line counts as a row and there are three.
		Assert.Equal(3, format.GetDataTable().Rows.Count);
		format.rbtn_Space.Checked = true;
		// With spaces as the delimiter, the first point's title field keeps its comma.
		Assert.Equal("T1,", format.GetDataTable().Rows[1][0]);
		format.rbtn_Comma.Checked = true;
		format.txt_Comment.Text = "#";
		Assert.Equal(2, format.GetDataTable().Rows.Count);
		wizard.PerformNext();

		ColumnAssociationPage columns = (ColumnAssociationPage)wizard.GetPage(2);
		Assert.False(Find<Button>(wizard, "btn_Next").Enabled);
		columns.cbx_X.SelectedItem = "Col. 2";
		columns.cbx_Y.SelectedItem = "Col. 3";
		columns.cbx_Z.SelectedItem = "Col. 4";
		columns.cbx_Title.SelectedItem = "Col. 1";
		Assert.True(Find<Button>(wizard, "btn_Next").Enabled);
		columns.chk_CounterUse.Checked = true;
		columns.txt_Prefix.Text = "P";
		// A start of 100 and a step of 10 give P100 and P110, which replace the file's T1 and T2.
		columns.num_Start.Value = 100;
		columns.num_Step.Value = 10;
		wizard.PerformNext();

		OutputParametersPage output = (OutputParametersPage)wizard.GetPage(3);
		output.chk_Marking[1].Checked = true;
		output.cbx_Layer[1].SelectedItem = "Tacke";
		output.num_OffsetX.Value = 1.5M;
		wizard.PerformNext();

		FinalSettingsPage final = (FinalSettingsPage)wizard.GetPage(4);
		final.cbx_Layer.SelectedItem = "Tacke";
		final.cbx_DrawingMode.SelectedItem = "3D";
		final.chk_SaveConfig.Checked = save;
		final.txt_ConfigName.Text = "survey";
	}

	private void AssertImported()
	{
		Assert.Equal(new[] { "P100", "P110" }, ctrl.Points.Select(p => p.Title));
		Assert.Equal(201, ctrl.Points[1].Y);
		Assert.Equal(11, ctrl.Points[1].Z);
		Assert.Equal("Tacke", ctrl.Settings.Layer);
		Assert.Equal("3D", ctrl.Settings.DrawingMode);
		Assert.Equal(1.5M, ctrl.Settings.PointMarkingsX);
		// Marking 0 stays on layer 0 and marking 1 is on Tacke, as chosen on the output page.
		Assert.Equal(new[] { "0", "Tacke" }, ctrl.Settings.PointOutputMarkings.Select(m => m.Layer));
	}

	private void SaveSurveyConfiguration()
	{
		ImportConfiguration config = new ImportConfiguration();
		config.Name = "survey";
		config.Delimiter = ',';
		config.CommentChar = "#";
		config.XColumn = "Col. 2";
		config.YColumn = "Col. 3";
		config.ZColumn = "Col. 4";
		config.TitleColumn = "Col. 1";
		config.CounterUse = true;
		config.CounterPrefix = "P";
		config.CounterStart = 100;
		config.CounterStep = 10;
		// These values mirror what WalkNewImport enters, so both paths meet the same
		// AssertImported checks.
		config.Settings = new WizardSettings(new List<PointOutputMarkingsDescription> {
			new PointOutputMarkingsDescription("Oznaka tačke", 1, "Standard", "0"),
			new PointOutputMarkingsDescription("Z - Visina", 1, "Standard", "Tacke") }, 1.5M, 0, "Tacke", "3D");
		ctrl.ConfigEngine.SaveConfiguration(config);
	}

	[Fact]
	public void NewImportGivesThePointsAndSavesTheConfiguration()
	{
		WalkNewImport(true);
		List<string> shown = Answer(DialogResult.OK, Finish);
		// Finish opens two modal dialogs in this order, each answered OK, and the form then closes
		// with OK.
		Assert.Equal(new[] { "Snimanje konfiguracije", "Rezultati" }, shown);
		Assert.Equal(DialogResult.OK, form.DialogResult);
		AssertImported();
		Assert.Equal(new[] { "survey.xml" }, ctrl.ConfigEngine.GetConfigurationListing());
		Assert.Equal("Col. 4", ctrl.ConfigEngine.ReadConfiguration("survey.xml").ZColumn);
	}

	[Fact]
	public void SavingAgainUnderTheSameNameAsksFirst()
	{
		SaveSurveyConfiguration();
		WalkNewImport(true);
		// An existing survey configuration adds a first dialog; answering Yes lets the save and
		// the results dialog follow.
		Assert.Equal(new[] { "Upozorenje", "Snimanje konfiguracije", "Rezultati" }, Answer(DialogResult.Yes, Finish));
		string saved = File.ReadAllText(Path.Combine(folder, "survey.xml"));
		// The first form is disposed and the engine and configuration are replaced, as in the
		// constructor, before walking again.
		form.Dispose();
		ctrl.FileEngine = new FileImportEngine();
		ctrl.CurrentConfiguration = new ImportConfiguration();
		WalkNewImport(true);
		((FinalSettingsPage)wizard.GetPage(4)).cbx_DrawingMode.SelectedItem = "2D";
		Assert.Equal(new[] { "Upozorenje", "Rezultati" }, Answer(DialogResult.No, Finish));
		Assert.Equal(saved, File.ReadAllText(Path.Combine(folder, "survey.xml")));
	}

	[Fact]
	public void AfterCancelTheNextRunReadsTheSameFile()
	{
		OpenWithFile();
		wizard.PerformNext();
		Find<Button>(wizard, "btn_Cancel").PerformClick();
		OpenWithFile();
		wizard.PerformNext();
		// After Cancel, the new run reads the whole file again, header included.
		Assert.Equal(3, ((ColumnFormatPage)wizard.GetPage(1)).GetDataTable().Rows.Count);
		wizard.PerformNext();
		ColumnAssociationPage columns = (ColumnAssociationPage)wizard.GetPage(2);
		columns.cbx_X.SelectedItem = "Col. 2";
		columns.cbx_Y.SelectedItem = "Col. 3";
		columns.cbx_Title.SelectedItem = "Col. 1";
		// X, Y and title are enough to enable Next; Z can stay unset.
		Assert.True(Find<Button>(wizard, "btn_Next").Enabled);
	}

	[Fact]
	public void SavedConfigurationFinishesOnTheFirstPage()
	{
		SaveSurveyConfiguration();
		OpenWithFile();
		ChooseConfiguration("survey.xml");
		// Choosing a saved configuration shows Finish on the first page, and finishing opens only
		// the results dialog.
		Assert.True(Find<Button>(wizard, "btn_Finish").Visible);
		Assert.Equal(new[] { "Rezultati" }, Answer(DialogResult.OK, Finish));
		// On this path the saved prefix and suffix wrap the file's own titles.
		Assert.Equal(new[] { "PT1", "PT2" }, ctrl.Points.Select(p => p.Title));
		Assert.Equal("Tacke", ctrl.Settings.Layer);
	}

	[Fact]
	public void EditShowsTheSavedValuesAndFinishImportsWithThem()
	{
		SaveSurveyConfiguration();
		OpenWithFile();
		ChooseConfiguration("survey.xml");
		// Edit loads the saved values into each page, and the test checks them page by page.
		Find<Button>(wizard, "btn_ConfigEdit").PerformClick();
		ColumnFormatPage format = (ColumnFormatPage)wizard.GetPage(1);
		Assert.Equal("#", format.txt_Comment.Text);
		Assert.Equal(2, format.GetDataTable().Rows.Count);
		wizard.PerformNext();
		ColumnAssociationPage columns = (ColumnAssociationPage)wizard.GetPage(2);
		Assert.Equal("Col. 4", columns.cbx_Z.Text);
		Assert.Equal("P", columns.txt_Prefix.Text);
		wizard.PerformNext();
		OutputParametersPage output = (OutputParametersPage)wizard.GetPage(3);
		Assert.True(output.chk_Marking[1].Checked);
		Assert.Equal("Tacke", output.cbx_Layer[1].Text);
		wizard.PerformNext();
		Assert.Equal("3D", ((FinalSettingsPage)wizard.GetPage(4)).cbx_DrawingMode.Text);

		// Finishing without changes gives the same points and settings as a new walk.
		Answer(DialogResult.OK, Finish);
		AssertImported();
	}
}
