/*
 * Maps the columns of the imported table to point fields and sets up the optional point counter,
 * reading from and writing to the controller's CurrentConfiguration. The first time the page is
 * shown, through Load or SetUpForConfiguration (whichever comes first), it takes the table from
 * wizard page 1. It shows that table read-only and lists its column names in five drop-down
 * choices, with an empty entry first. Next is enabled only while X, Y and the title have a column.
 * On Next the choices go into the configuration, and then the controller parses the points and
 * prepares the output page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;
using Core.Data;

namespace Core.Wizard_Steps
{
	/// <summary>
	/// Wizard page that says which file column holds X, Y, Z, the point title and the description,
	/// and sets the counter that can number the points instead.
	/// </summary>
	public class ColumnAssociationPage : WizardStepPage
	{
		private CustomControls.Wizard.Wizard wizard;
		/// <summary>
		/// Cleared by FillFromFormatPage before it fills the page, so the table is taken from the
		/// format page only once for each page instance.
		/// </summary>
		private bool firstRun = true;

		private System.Windows.Forms.DataGridView mainGrid;
		private System.Windows.Forms.GroupBox grp_Columns;
		private System.Windows.Forms.GroupBox grp_Counter;
		public System.Windows.Forms.ComboBox cbx_X;
		public System.Windows.Forms.ComboBox cbx_Y;
		public System.Windows.Forms.ComboBox cbx_Z;
		public System.Windows.Forms.ComboBox cbx_Title;
		public System.Windows.Forms.ComboBox cbx_Description;
		public System.Windows.Forms.CheckBox chk_CounterUse;
		public System.Windows.Forms.TextBox txt_Prefix;
		public System.Windows.Forms.NumericUpDown num_Start;
		public System.Windows.Forms.NumericUpDown num_Step;
		public System.Windows.Forms.TextBox txt_Sufix;

		public ColumnAssociationPage(CustomControls.Wizard.Wizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
		}

		/// <summary>
		/// True until the page has filled itself from the column-format page's table.
		/// </summary>
		public bool FirstRun
		{
			get { return firstRun; }
		}

		public override string StepName
		{
			get { return Properties.SRB_Strings_Resources._3_Dodjela_vrijednosti; }
		}

		/// <summary>
		/// Clearing DataSource first makes the grid bind afresh, even to the table it already
		/// shows.
		/// </summary>
		public void SetMainGrid(DataTable data)
		{
			mainGrid.DataSource = null;
			mainGrid.DataSource = data;
		}

		/// <summary>
		/// Lists the table's column names in every column choice; a choice whose column is still
		/// there stays selected.
		/// </summary>
		public void RefreshAssociationsGrid()
		{
			// The column list is read back from the grid, so SetMainGrid must run first; with no
			// table, only the empty entry is listed.
			DataTable data = (DataTable)mainGrid.DataSource;
			// The leading empty entry stands for "no column". ChosenColumn turns it into null, and
			// FillChoice falls back to it when a previous choice is gone. For example, with
			// columns A and B, a former choice C becomes the empty entry.
			List<string> columns = new List<string> { "" };
			if (data != null)
				foreach (DataColumn column in data.Columns) columns.Add(column.ColumnName);
			foreach (ComboBox cbx in ColumnBoxes()) OutputParametersPage.FillChoice(cbx, columns.ToArray(), "");
			// The refill may have dropped a required choice to the empty entry, so validity is
			// checked again.
			CheckValid();
		}

		/// <summary>
		/// Shows the columns and counter of the configuration just read.
		/// </summary>
		public void SetUpForConfiguration()
		{
			// The choices must be listed before a column can be selected in them.
			if (firstRun) FillFromFormatPage();
			ImportConfiguration config = ImportWizardController.Instance().CurrentConfiguration;
			// A null or unlisted column name gives IndexOf -1, and Math.Max turns that into 0, the
			// empty entry. For example, XColumn "E" with items "", "A", "B" selects "".
			SelectColumn(cbx_X, config.XColumn);
			SelectColumn(cbx_Y, config.YColumn);
			SelectColumn(cbx_Z, config.ZColumn);
			SelectColumn(cbx_Title, config.TitleColumn);
			SelectColumn(cbx_Description, config.DescriptionColumn);
			chk_CounterUse.Checked = config.CounterUse;
			txt_Prefix.Text = config.CounterPrefix;
			// NumericUpDown throws if the value lies outside its Minimum of 0 and Maximum of
			// 1000000.
			num_Start.Value = config.CounterStart;
			num_Step.Value = config.CounterStep;
			txt_Sufix.Text = config.CounterSufix;
		}

		/// <summary>
		/// The configuration is filled completely before the three controller calls, which run in
		/// this order: coordinates, then additional info, then the output page. args.Cancel is not
		/// touched.
		/// </summary>
		public override void OnWizardNextClick(object o, CancelEventArgs args)
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			ImportConfiguration config = ctrl.CurrentConfiguration;
			config.XColumn = ChosenColumn(cbx_X);
			config.YColumn = ChosenColumn(cbx_Y);
			config.ZColumn = ChosenColumn(cbx_Z);
			config.TitleColumn = ChosenColumn(cbx_Title);
			config.DescriptionColumn = ChosenColumn(cbx_Description);
			config.CounterUse = chk_CounterUse.Checked;
			config.CounterPrefix = txt_Prefix.Text;
			// The spinners keep the default of 0 decimal places, so these casts only drop a
			// fractional part that is always zero.
			config.CounterStart = (int)num_Start.Value;
			config.CounterStep = (int)num_Step.Value;
			config.CounterSufix = txt_Sufix.Text;

			ctrl.ParseCoordinatesForPointObjects();
			ctrl.ParseAdditionalInfoForPointObjects();
			ctrl.SetOutputWizardPage();
		}

		private void FillFromFormatPage()
		{
			firstRun = false;
			// Index 1 is the second page added to the wizard; a page of another type there makes
			// the cast throw.
			SetMainGrid(((ColumnFormatPage)wizard.GetPage(1)).GetDataTable());
			RefreshAssociationsGrid();
		}

		private ComboBox[] ColumnBoxes()
		{
			return new ComboBox[] { cbx_X, cbx_Y, cbx_Z, cbx_Title, cbx_Description };
		}

		private static void SelectColumn(ComboBox cbx, string column)
		{
			cbx.SelectedIndex = Math.Max(0, cbx.Items.IndexOf(column ?? ""));
		}

		private static string ChosenColumn(ComboBox cbx)
		{
			// The empty entry is stored as null, so an unused field has no column name in the
			// configuration.
			return cbx.Text == "" ? null : cbx.Text;
		}

		/// <summary>
		/// Next needs X, Y and the title column.
		/// </summary>
		private void CheckValid()
		{
			// Z and the description are optional; DropDownList boxes make Text either a listed
			// column or "".
			this.Valid = cbx_X.Text != "" && cbx_Y.Text != "" && cbx_Title.Text != "";
		}

		#region Event Handlers
		/// <summary>
		/// Either this handler or SetUpForConfiguration fills the page, whichever runs first;
		/// firstRun stops the second from filling it again.
		/// </summary>
		private void ColumnAssociationPage_Load(object sender, EventArgs e)
		{
			if (firstRun) FillFromFormatPage();
		}

		private void Column_SelectedIndexChanged(object sender, EventArgs e)
		{
			CheckValid();
		}
		#endregion

		#region Control Init
		/// <summary>
		/// The boxes are spaced 26 pixels apart, with each label 4 pixels lower. For example, row 2
		/// puts the box at y 72 and its label at y 76.
		/// </summary>
		private ComboBox AddColumnBox(string title, int row)
		{
			ComboBox cbx = new ComboBox();
			cbx.DropDownStyle = ComboBoxStyle.DropDownList;
			cbx.Location = new System.Drawing.Point(110, 20 + row * 26);
			cbx.Size = new System.Drawing.Size(130, 21);
			cbx.SelectedIndexChanged += new EventHandler(this.Column_SelectedIndexChanged);
			this.grp_Columns.Controls.Add(OutputParametersPage.NewLabel(title, 12, 24 + row * 26));
			this.grp_Columns.Controls.Add(cbx);
			return cbx;
		}

		/// <summary>
		/// Row 0 starts at y 46, below the checkbox at y 20; row 3 is at y 124.
		/// </summary>
		private Control AddCounterField(string title, Control field, int row)
		{
			field.Location = new System.Drawing.Point(90, 46 + row * 26);
			field.Size = new System.Drawing.Size(150, 20);
			this.grp_Counter.Controls.Add(OutputParametersPage.NewLabel(title, 12, 50 + row * 26));
			this.grp_Counter.Controls.Add(field);
			return field;
		}

		/// <summary>
		/// The start and step spinners keep Minimum 0, get Maximum 1000000, and step begins at 1.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainGrid = new System.Windows.Forms.DataGridView();
			this.grp_Columns = new System.Windows.Forms.GroupBox();
			this.grp_Counter = new System.Windows.Forms.GroupBox();
			this.chk_CounterUse = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.mainGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// mainGrid
			// 
			this.mainGrid.AllowUserToAddRows = false;
			this.mainGrid.AllowUserToDeleteRows = false;
			this.mainGrid.BackgroundColor = System.Drawing.Color.White;
			this.mainGrid.Location = new System.Drawing.Point(16, 10);
			this.mainGrid.Name = "mainGrid";
			this.mainGrid.ReadOnly = true;
			this.mainGrid.RowHeadersVisible = false;
			this.mainGrid.Size = new System.Drawing.Size(519, 120);
			this.mainGrid.TabStop = false;
			// 
			// grp_Columns
			// 
			this.grp_Columns.Location = new System.Drawing.Point(16, 134);
			this.grp_Columns.Name = "grp_Columns";
			this.grp_Columns.Size = new System.Drawing.Size(255, 160);
			this.grp_Columns.Text = Properties.SRB_Strings_Resources.Kolona;
			this.cbx_X = AddColumnBox("X", 0);
			this.cbx_Y = AddColumnBox("Y", 1);
			this.cbx_Z = AddColumnBox(Properties.SRB_Strings_Resources.Z_Visina, 2);
			this.cbx_Title = AddColumnBox(Properties.SRB_Strings_Resources.Oznaka_tačke, 3);
			this.cbx_Description = AddColumnBox(Properties.SRB_Strings_Resources.Opis, 4);
			// 
			// grp_Counter
			// 
			this.grp_Counter.Location = new System.Drawing.Point(280, 134);
			this.grp_Counter.Name = "grp_Counter";
			this.grp_Counter.Size = new System.Drawing.Size(255, 160);
			this.grp_Counter.Text = Properties.SRB_Strings_Resources.Brojač;
			this.chk_CounterUse.AutoSize = true;
			this.chk_CounterUse.Location = new System.Drawing.Point(12, 20);
			this.chk_CounterUse.Name = "chk_CounterUse";
			this.chk_CounterUse.Text = Properties.SRB_Strings_Resources.Brojač;
			this.grp_Counter.Controls.Add(this.chk_CounterUse);
			this.txt_Prefix = (TextBox)AddCounterField(Properties.SRB_Strings_Resources.Prefiks, new TextBox(), 0);
			this.num_Start = (NumericUpDown)AddCounterField(Properties.SRB_Strings_Resources.Početak, new NumericUpDown(), 1);
			this.num_Step = (NumericUpDown)AddCounterField(Properties.SRB_Strings_Resources.Korak, new NumericUpDown(), 2);
			this.txt_Sufix = (TextBox)AddCounterField(Properties.SRB_Strings_Resources.Sufiks, new TextBox(), 3);
			this.num_Start.Maximum = 1000000;
			this.num_Step.Maximum = 1000000;
			this.num_Step.Value = 1;
			// 
			// ColumnAssociationPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grp_Counter);
			this.Controls.Add(this.grp_Columns);
			this.Controls.Add(this.mainGrid);
			this.Name = "ColumnAssociationPage";
			this.Size = new System.Drawing.Size(550, 301);
			this.Load += new System.EventHandler(this.ColumnAssociationPage_Load);
			((System.ComponentModel.ISupportInitialize)(this.mainGrid)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
