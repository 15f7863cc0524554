/*
 * Checks the core import rules without a CAD host. The file engine splits, trims and pads rows;
 * the configuration engine stores, lists and reads back XML files; and the wizard controller turns
 * grid rows into points while counting the rows it cannot parse.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using Core.Data;
using Core.Wizard_Steps;
using CustomControls.Wizard;
using Xunit;

public class ImportRulesTests
{
	[Fact]
	public void FileEngineSkipsCommentsTrimsAndGrowsColumns()
	{
		string file = Path.GetTempFileName();
		// The lines cover a comment, an indented line, a blank line, padded fields with trailing
		// empties and a longer row.
		File.WriteAllText(file, "*# comment\n  # kept \n\n 1 , 2 ,3,,\n4,5,6,7,8\n");
		FileImportEngine engine = new FileImportEngine();
		DataTable table = engine.ReadFileAsDT(file);
		// Columns grow to the widest row, five here.
		Assert.Equal(new[] { "Col. 1", "Col. 2", "Col. 3", "Col. 4", "Col. 5" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
		// The default marker drops the "*#" line and the blank line is skipped. Fields are
		// trimmed, and cells that a row leaves empty or lacks are DBNull.
		Assert.Equal(new object[] { "# kept", DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value }, table.Rows[0].ItemArray);
		Assert.Equal(new object[] { "1", "2", "3", DBNull.Value, DBNull.Value }, table.Rows[1].ItemArray);
		Assert.Equal("8", table.Rows[2][4]);

		engine.Comment = "#";
		engine.Delimiter = ' ';
		// With "#" as the marker, the indented "# kept" line is dropped too, so the check sees the
		// trimmed line; "*#" now stays, and a line without spaces becomes one field.
		table = engine.ReadFileAsDT(file);
		Assert.Equal(new[] { "*#", "1", "4,5,6,7,8" }, table.Rows.Cast<DataRow>().Select(r => r[0]));
		File.Delete(file);
	}

	[Fact]
	public void ConfigurationEngineSavesListsAndReadsBack()
	{
		ConfigurationEngine engine = new ConfigurationEngine();
		engine.configFolder = "";
		// Listing needs a folder; with an empty setting it throws.
		Assert.Throws<InvalidOperationException>(() => engine.GetConfigurationListing());
		engine.configFolder = Path.Combine(Path.GetTempPath(), "configs-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(engine.configFolder);

		ImportConfiguration config = new ImportConfiguration();
		config.Name = "Teren";
		config.Delimiter = '\t';
		config.XColumn = "Col. 2";
		config.Settings = new WizardSettings();
		config.Settings.PointOutputMarkings.Add(new PointOutputMarkingsDescription("Opis", 2.5M, "Standard", "0"));
		engine.SaveConfiguration(config);

		// Saving writes the name plus .xml. CheckExistingConfiguration takes the bare name, while
		// ReadConfiguration takes the file name.
		Assert.Equal(new[] { "Teren.xml" }, engine.GetConfigurationListing());
		Assert.True(engine.CheckExistingConfiguration("Teren"));
		ImportConfiguration read = engine.ReadConfiguration("Teren.xml");
		Assert.Equal('\t', read.Delimiter);
		Assert.Equal("Col. 2", read.XColumn);
		// An unset column reads back as null, and the decimal marking height survives the round
		// trip.
		Assert.Null(read.YColumn);
		Assert.Equal(2.5M, read.Settings.PointOutputMarkings[0].TextHeight);
		Directory.Delete(engine.configFolder, true);
	}

	[Fact]
	public void ControllerReadsTwoDigitColumnsAndCountsFailedRows()
	{
		ImportWizardController ctrl = ImportWizardController.Instance();
		ctrl.Layers = new string[] { "0" };
		using (WizardForm form = new WizardForm())
		{
			Wizard wizard = (Wizard)form.Controls[0];
			DataTable table = new DataTable();
			for (int i = 1; i <= 12; i++) table.Columns.Add("Col. " + i);
			// Only T1 parses: T2 has a non-numeric X and T3 an empty Y, so the private fails
			// counter ends at 2.
			table.Rows.Add("T1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11.5", "12.5");
			table.Rows.Add("T2", "2", "3", "4", "5", "6", "7", "8", "9", "10", "x", "12");
			table.Rows.Add("T3", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "");
			((ColumnFormatPage)wizard.GetPage(1)).SetGridData(table);

			ImportConfiguration config = new ImportConfiguration();
			config.XColumn = "Col. 11";
			config.YColumn = "Col. 12";
			config.ZColumn = "Col. 2";
			config.TitleColumn = "Col. 1";
			ctrl.CurrentConfiguration = config;
			ctrl.ParseCoordinatesForPointObjects();

			ExtendedPoint point = Assert.Single(ctrl.Points);
			// X and Y come from Col. 11 and Col. 12 (11.5 and 12.5), not from Col. 1.
			Assert.Equal(11.5, point.X);
			Assert.Equal(12.5, point.Y);
			Assert.Equal(2, point.Z);
			Assert.Equal("T1", point.Title);
			Assert.Null(point.Description);
			Assert.Equal(2, typeof(ImportWizardController).GetField("fails", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl));

			// Counter titles need no title column.
			config.TitleColumn = null;
			config.CounterUse = true;
			config.CounterPrefix = "P";
			// Parsing again replaces the points rather than adding to them, and the counter's
			// default start gives the single title P0.
			ctrl.ParseCoordinatesForPointObjects();
			ctrl.ParseAdditionalInfoForPointObjects();
			Assert.Equal("P0", Assert.Single(ctrl.Points).Title);
		}
	}
}
