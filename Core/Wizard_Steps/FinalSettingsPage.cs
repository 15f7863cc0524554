/*
 * Last wizard page, which picks the layer for the points and the drawing mode and can save the
 * configuration under a name. On Finish it writes the layer and mode into the controller's
 * Settings and attaches those Settings to CurrentConfiguration. It saves the configuration only
 * when the box is checked, and then calls FinishWizard(false). Finish stays disabled while saving
 * is checked and the name is blank.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;
using Core.Data;

namespace Core.Wizard_Steps
{
	/// <summary>
	/// Last wizard page: the points' layer, the drawing mode, and whether the configuration is
	/// saved under a name.
	/// </summary>
	public class FinalSettingsPage : WizardStepPage
	{
		private CustomControls.Wizard.Wizard wizard;

		/// <summary>
		/// The drawing modes offered; the chosen one is Settings.DrawingMode.
		/// </summary>
		private static readonly string[] drawingModes = { "2D", "3D" };

		public System.Windows.Forms.ComboBox cbx_Layer;
		public System.Windows.Forms.ComboBox cbx_DrawingMode;
		public System.Windows.Forms.CheckBox chk_SaveConfig;
		public System.Windows.Forms.TextBox txt_ConfigName;

		public FinalSettingsPage(CustomControls.Wizard.Wizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
			// "2D" is the starting mode.
			cbx_DrawingMode.SelectedIndex = 0;
			// Saving starts unchecked, so Finish starts enabled.
			this.Valid = true;
		}

		public override string StepName
		{
			get { return Properties.SRB_Strings_Resources._5_Finalne_opcije; }
		}

		/// <summary>
		/// Lists the layers; a layer still on the list stays chosen, else the default layer is.
		/// </summary>
		public void SetLayers(string[] layers)
		{
			OutputParametersPage.FillChoice(cbx_Layer, layers, ImportWizardController.Instance().DefaultLayer);
		}

		/// <summary>
		/// Shows the layer, drawing mode and name of the configuration just read.
		/// </summary>
		public void SetUpForConfiguration()
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			SetLayers(ctrl.Layers);
			// The layer is selected after SetLayers has refilled the list.
			cbx_Layer.SelectedItem = ctrl.Settings.Layer;
			// An unknown mode gives -1 and leaves the current mode selected; "3D" gives index 1.
			int mode = cbx_DrawingMode.Items.IndexOf(ctrl.Settings.DrawingMode);
			if (mode >= 0) cbx_DrawingMode.SelectedIndex = mode;
			txt_ConfigName.Text = ctrl.CurrentConfiguration.Name;
		}

		public override void OnWizardFinishClick(object o, CancelEventArgs args)
		{
			ImportWizardController ctrl = ImportWizardController.Instance();
			// With DropDownList, Text is the selected item, or "" when nothing is selected.
			ctrl.Settings.Layer = cbx_Layer.Text;
			ctrl.Settings.DrawingMode = cbx_DrawingMode.Text;
			ctrl.CurrentConfiguration.Settings = ctrl.Settings;
			// The name is written only when saving, just before SaveConfig runs.
			if (chk_SaveConfig.Checked)
			{
				ctrl.CurrentConfiguration.Name = txt_ConfigName.Text;
				ctrl.SaveConfig();
			}
			ctrl.FinishWizard(false);
		}

		#region Event Handlers
		/// <summary>
		/// A configuration to be saved needs a name before Finish is enabled.
		/// </summary>
		private void SaveConfig_Changed(object sender, EventArgs e)
		{
			// This handler serves both CheckedChanged and TextChanged. Trim means a name made only
			// of spaces keeps Finish disabled.
			txt_ConfigName.Enabled = chk_SaveConfig.Checked;
			this.Valid = !chk_SaveConfig.Checked || txt_ConfigName.Text.Trim() != "";
		}
		#endregion

		#region Control Init
		private void InitializeComponent()
		{
			this.cbx_Layer = new System.Windows.Forms.ComboBox();
			this.cbx_DrawingMode = new System.Windows.Forms.ComboBox();
			this.chk_SaveConfig = new System.Windows.Forms.CheckBox();
			this.txt_ConfigName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// cbx_Layer
			// 
			this.cbx_Layer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbx_Layer.Location = new System.Drawing.Point(160, 36);
			this.cbx_Layer.Name = "cbx_Layer";
			this.cbx_Layer.Size = new System.Drawing.Size(195, 21);
			// 
			// cbx_DrawingMode
			// 
			this.cbx_DrawingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbx_DrawingMode.Items.AddRange(drawingModes);
			this.cbx_DrawingMode.Location = new System.Drawing.Point(160, 72);
			this.cbx_DrawingMode.Name = "cbx_DrawingMode";
			this.cbx_DrawingMode.Size = new System.Drawing.Size(195, 21);
			// 
			// chk_SaveConfig
			// 
			this.chk_SaveConfig.AutoSize = true;
			this.chk_SaveConfig.Location = new System.Drawing.Point(30, 150);
			this.chk_SaveConfig.Name = "chk_SaveConfig";
			this.chk_SaveConfig.Text = Properties.SRB_Strings_Resources.Zapamti_konfiguraciju;
			this.chk_SaveConfig.CheckedChanged += new System.EventHandler(this.SaveConfig_Changed);
			// 
			// txt_ConfigName
			// 
			this.txt_ConfigName.Enabled = false;
			this.txt_ConfigName.Location = new System.Drawing.Point(160, 180);
			this.txt_ConfigName.Name = "txt_ConfigName";
			this.txt_ConfigName.Size = new System.Drawing.Size(195, 20);
			this.txt_ConfigName.TextChanged += new System.EventHandler(this.SaveConfig_Changed);
			// 
			// FinalSettingsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(OutputParametersPage.NewLabel("Layer", 30, 40));
			this.Controls.Add(OutputParametersPage.NewLabel(Properties.SRB_Strings_Resources.Crtanje_grafike, 30, 76));
			this.Controls.Add(OutputParametersPage.NewLabel(Properties.SRB_Strings_Resources.Naziv, 50, 183));
			this.Controls.Add(this.cbx_Layer);
			this.Controls.Add(this.cbx_DrawingMode);
			this.Controls.Add(this.chk_SaveConfig);
			this.Controls.Add(this.txt_ConfigName);
			this.Name = "FinalSettingsPage";
			this.Size = new System.Drawing.Size(550, 301);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
