/*
 * Three rows, one each for the title, the Z height and the description, each with a checkbox, text
 * height, style and layer, plus an X/Y offset for the texts. SetUpForConfiguration takes the
 * styles and layers from the controller, refills the choices, and checks each row whose title
 * matches a stored marking. On Next, Settings.PointOutputMarkings is rebuilt from the checked rows
 * in row order, the offsets are stored, and the final page is configured. FillChoice and NewLabel
 * are shared with the other pages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;
using Core.Data;

namespace Core.Wizard_Steps
{
	/// <summary>
	/// Wizard page that chooses which texts are written beside each point (title, Z height,
	/// description), each with its text height, style and layer, and the texts' offset from the
	/// point.
	/// </summary>
	public class OutputParametersPage : WizardStepPage
	{
		private CustomControls.Wizard.Wizard wizard;
		/// <summary>
		/// Empty arrays let RefreshPage run before any setter: FillChoice then lists nothing and
		/// selects index -1.
		/// </summary>
		private string[] textStyles = new string[0];
		private string[] layers = new string[0];

		private System.Windows.Forms.GroupBox grp_Markings;
		public System.Windows.Forms.CheckBox[] chk_Marking;
		public System.Windows.Forms.NumericUpDown[] num_Height;
		public System.Windows.Forms.ComboBox[] cbx_Style;
		public System.Windows.Forms.ComboBox[] cbx_Layer;
		public System.Windows.Forms.NumericUpDown num_OffsetX;
		public System.Windows.Forms.NumericUpDown num_OffsetY;

		/// <summary>
		/// The texts in row order; each is the Title of its PointOutputMarkingsDescription.
		/// </summary>
		private string[] markingTitles = {
			Properties.SRB_Strings_Resources.Oznaka_tačke,
			Properties.SRB_Strings_Resources.Z_Visina,
			Properties.SRB_Strings_Resources.Opis };

		public OutputParametersPage(CustomControls.Wizard.Wizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
		}

		public override string StepName
		{
			get { return Properties.SRB_Strings_Resources._4_Oznake_tačke; }
		}

		/// <summary>
		/// This page never blocks Next.
		/// </summary>
		public override bool Valid { get { return true; } }

		public string[] TextStyles
		{
			get { return textStyles; }
			set { textStyles = value; }
		}

		public string[] Layers
		{
			get { return layers; }
			set { layers = value; }
		}

		/// <summary>
		/// Lists the styles and layers; a choice still on the list stays, else the default is chosen.
		/// </summary>
		public void RefreshPage()
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			for (int i = 0; i < markingTitles.Length; i++)
			{
				// Each row's style falls back to the controller's DefaultStyle and its layer to
				// DefaultLayer.
				FillChoice(cbx_Style[i], textStyles, ctrl.DefaultStyle);
				FillChoice(cbx_Layer[i], layers, ctrl.DefaultLayer);
			}
		}

		/// <summary>
		/// Shows the texts and offsets of the configuration just read.
		/// </summary>
		public void SetUpForConfiguration()
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			textStyles = ctrl.Styles;
			layers = ctrl.Layers;
			RefreshPage();
			WizardSettings settings = ctrl.Settings;
			for (int i = 0; i < markingTitles.Length; i++)
			{
				// List.Find returns the first marking whose Title equals the row's title; any
				// later duplicate is ignored.
				PointOutputMarkingsDescription marking = settings.PointOutputMarkings.Find(
					delegate(PointOutputMarkingsDescription m) { return m.Title == markingTitles[i]; });
				// An unmatched row is unchecked and keeps its previous height, style and layer.
				chk_Marking[i].Checked = marking != null;
				if (marking == null) continue;
				// TextHeight must lie between 0.01 and 1000, or the spinner throws.
				num_Height[i].Value = marking.TextHeight;
				cbx_Style[i].SelectedItem = marking.TextStyle;
				cbx_Layer[i].SelectedItem = marking.Layer;
			}
			// Offsets must lie between -1000 and 1000.
			num_OffsetX.Value = settings.PointMarkingsX;
			num_OffsetY.Value = settings.PointMarkingsY;
		}

		public override void OnWizardNextClick(object o, CancelEventArgs args)
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			WizardSettings settings = ctrl.Settings;
			// The list is cleared and rebuilt, so unchecked rows drop out. For example, with the
			// title and description checked, it holds two entries in that order.
			settings.PointOutputMarkings.Clear();
			for (int i = 0; i < markingTitles.Length; i++)
			{
				if (chk_Marking[i].Checked)
					settings.PointOutputMarkings.Add(new PointOutputMarkingsDescription(markingTitles[i],
						num_Height[i].Value, cbx_Style[i].Text, cbx_Layer[i].Text));
			}
			settings.PointMarkingsX = num_OffsetX.Value;
			settings.PointMarkingsY = num_OffsetY.Value;
			// The final page is configured only after the settings have been written.
			ctrl.ConfigureFinalPage();
		}

		/// <summary>
		/// Lists the items; the chosen one stays if still listed, else the default, else the first.
		/// </summary>
		internal static void FillChoice(ComboBox cbx, string[] items, string defaultItem)
		{
			// Text is read before Clear, which drops the selection. For example, with "B"
			// selected, items A and C, and default "C", index 1 is chosen. If the default is also
			// absent, index 0 is chosen. With no items, the index is -1.
			string selected = cbx.Text;
			cbx.Items.Clear();
			cbx.Items.AddRange(items);
			int index = cbx.Items.IndexOf(selected);
			if (index < 0) index = cbx.Items.IndexOf(defaultItem);
			if (index < 0 && items.Length > 0) index = 0;
			cbx.SelectedIndex = index;
		}

		#region Control Init
		/// <summary>
		/// Numbers have two decimals and step by 0.1 up to 1000. Heights use Minimum 0.01 and start
		/// at 1; offsets use Minimum -1000 and start at 0.
		/// </summary>
		private static NumericUpDown NewNumber(int x, int y, decimal min, decimal value)
		{
			NumericUpDown num = new NumericUpDown();
			num.DecimalPlaces = 2;
			num.Increment = 0.1M;
			num.Minimum = min;
			num.Maximum = 1000;
			num.Value = value;
			num.Location = new System.Drawing.Point(x, y);
			num.Size = new System.Drawing.Size(70, 20);
			return num;
		}

		internal static Label NewLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new System.Drawing.Point(x, y);
			label.Text = text;
			return label;
		}

		/// <summary>
		/// Rows are 30 pixels apart from y 45, so row 2 sits at y 105; only the title row starts
		/// checked.
		/// </summary>
		private void InitializeComponent()
		{
			int rows = markingTitles.Length;
			this.grp_Markings = new System.Windows.Forms.GroupBox();
			this.chk_Marking = new CheckBox[rows];
			this.num_Height = new NumericUpDown[rows];
			this.cbx_Style = new ComboBox[rows];
			this.cbx_Layer = new ComboBox[rows];
			this.SuspendLayout();
			// 
			// grp_Markings
			// 
			this.grp_Markings.Location = new System.Drawing.Point(16, 15);
			this.grp_Markings.Name = "grp_Markings";
			this.grp_Markings.Size = new System.Drawing.Size(519, 150);
			this.grp_Markings.Text = Properties.SRB_Strings_Resources.Ispis_teksta_pored_tačke;
			this.grp_Markings.Controls.Add(NewLabel(Properties.SRB_Strings_Resources.Visina_teksta, 150, 22));
			this.grp_Markings.Controls.Add(NewLabel(Properties.SRB_Strings_Resources.Stil_teksta, 240, 22));
			this.grp_Markings.Controls.Add(NewLabel("Layer", 380, 22));
			for (int i = 0; i < rows; i++)
			{
				int y = 45 + i * 30;
				this.chk_Marking[i] = new CheckBox();
				this.chk_Marking[i].AutoSize = true;
				this.chk_Marking[i].Location = new System.Drawing.Point(12, y);
				this.chk_Marking[i].Text = markingTitles[i];
				this.num_Height[i] = NewNumber(150, y, 0.01M, 1);
				this.cbx_Style[i] = new ComboBox();
				this.cbx_Style[i].DropDownStyle = ComboBoxStyle.DropDownList;
				this.cbx_Style[i].Location = new System.Drawing.Point(240, y);
				this.cbx_Style[i].Size = new System.Drawing.Size(130, 21);
				this.cbx_Layer[i] = new ComboBox();
				this.cbx_Layer[i].DropDownStyle = ComboBoxStyle.DropDownList;
				this.cbx_Layer[i].Location = new System.Drawing.Point(380, y);
				this.cbx_Layer[i].Size = new System.Drawing.Size(125, 21);
				this.grp_Markings.Controls.AddRange(new Control[] { this.chk_Marking[i], this.num_Height[i], this.cbx_Style[i], this.cbx_Layer[i] });
			}
			this.chk_Marking[0].Checked = true;
			// 
			// offsets
			// 
			this.num_OffsetX = NewNumber(190, 186, -1000, 0);
			this.num_OffsetY = NewNumber(300, 186, -1000, 0);
			this.Controls.Add(NewLabel(Properties.SRB_Strings_Resources.Daljina_do_tačke, 28, 190));
			this.Controls.Add(NewLabel("X", 174, 190));
			this.Controls.Add(NewLabel("Y", 284, 190));
			// 
			// OutputParametersPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.num_OffsetX);
			this.Controls.Add(this.num_OffsetY);
			this.Controls.Add(this.grp_Markings);
			this.Name = "OutputParametersPage";
			this.Size = new System.Drawing.Size(550, 301);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
