/*
 * Lets the user pick a text file with a dialog, shows its name and size, and choose between a new
 * configuration and a saved one listed by the controller's configuration engine. The combo box
 * decides whether the wizard may finish on this page, and the edit button switches ConfigMode so
 * that Next opens the saved configuration for editing. OnWizardNextClick reads ConfigMode to
 * either load the chosen file or set the wizard up for editing, while Finish hands straight to the
 * controller. The file path, ConfigMode and the combo text are read back through FileName, the
 * public field and GetConfigName.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;

namespace Core.Wizard_Steps
{
	/// <summary>
	/// First wizard page: picks the file, or a saved configuration that can finish the wizard here
	/// or be edited.
	/// </summary>
	public class FileBrowsePage : CustomControls.Wizard.WizardStepPage
	{
		private CustomControls.Wizard.Wizard wizard;
		/// <summary>
		/// Set only after the dialog returns OK, so it stays null until a file has been chosen.
		/// </summary>
		private string fileName;
		/// <summary>
		/// Edit means Next opens the chosen configuration for editing instead of a plain file load.
		/// </summary>
		public enum ConfigModes {None, Edit}
		/// <summary>
		/// Starts as None; the edit button is the only place that sets Edit, and selecting index 0
		/// resets it to None.
		/// </summary>
		public ConfigModes ConfigMode;

		#region Properties
		public string FileName { get { return fileName; } }
		/// <summary>
		/// At index 0 this returns the new-configuration entry's own display text rather than a
		/// saved name.
		/// </summary>
		public string GetConfigName()
		{
			return cbx_ConfigName.Text;
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btn_Browse;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txt_FileAddress;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbx_ConfigName;
        private System.Windows.Forms.Label lbl_FileSizeHeader;
        private System.Windows.Forms.Label lbl_FileSize;
        private System.Windows.Forms.Label lbl_FileName;
        private System.Windows.Forms.Label lbl_FileNameHeader;
		private System.Windows.Forms.Button btn_ConfigEdit;

		public FileBrowsePage(CustomControls.Wizard.Wizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();

			// select the first configuration entry without raising the change handler
			cbx_ConfigName.SelectedIndexChanged -= new EventHandler(cbx_ConfigName_SelectedIndexChanged);
			// Index 0 is the new-configuration entry; the handler is detached so the wizard is not
			// told to resume during construction.
			cbx_ConfigName.SelectedIndex = 0;			
			cbx_ConfigName.SelectedIndexChanged += new EventHandler(cbx_ConfigName_SelectedIndexChanged);
		}

		#region WIZARD Overrides
		public override string StepName
		{
			get { return Properties.SRB_Strings_Resources._1_Odabir_datoteke; }
		}
		/// <summary>
		/// Which path Next takes depends on ConfigMode, set by the combo box and the edit button.
		/// </summary>
		public override void OnWizardNextClick( object o, CancelEventArgs args )
		{
			this.Cursor = Cursors.WaitCursor;
			ImportWizardController ctrl = ImportWizardController.Instance();

			// analyze import specifications
			if (ConfigMode == ConfigModes.None)
				ctrl.LoadDataFromFile();
			else if (ConfigMode == ConfigModes.Edit)
				ctrl.SetUpWizardForConfigEdit();
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Finish becomes available on this page only after the combo handler has called
		/// FinishOnCurrentPage for a saved configuration.
		/// </summary>
		public override void OnWizardFinishClick(object o, CancelEventArgs args) 
		{
			ImportWizardController.Instance().FinishWizard(true);
		}
		#endregion
		
		#region Event Handlers

		private void FileBrowsePage_Load(object sender, System.EventArgs e)
		{
			// initalise combo box
			string[] names = ImportWizardController.Instance().ConfigEngine.GetConfigurationListing();
			// Saved configurations come after the new-configuration entry, so index 0 always means
			// a new one.
			cbx_ConfigName.Items.AddRange(names);
		}

		private void cbx_ConfigName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// hack to make sure we can finish straight from this page
			if (cbx_ConfigName.SelectedIndex != 0)
			{
				// Picking any saved configuration makes this page the last step and shows the edit
				// button, which stays disabled until a file path has been set.
				wizard.FinishOnCurrentPage();
				btn_ConfigEdit.Visible = true;
			}
			else
			{
				wizard.ResumeFromCurrentPage();
				btn_ConfigEdit.Visible = false;
				// Clearing Edit here means a later Next does a plain file load instead of opening
				// the configuration for editing.
				ConfigMode = ConfigModes.None;
			}
		}

		private void btn_Browse_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Multiselect = false;
				// The first filter entry shows .txt and .csv files together; the second shows
				// every file.
				ofd.Filter = "ASCII Text (*.txt, *.csv)|*.txt;*.csv|All files (*.*)|*.*";

				if (ofd.ShowDialog() == DialogResult.OK)
				{
					fileName = ofd.FileName;
					txt_FileAddress.Text = this.fileName;

					// display file info
	                try
	                {
						// load file and nicely display the thing
						FileInfo f = new FileInfo(fileName);
	                    // Bytes divided by 1024 with two decimals, e.g. a length of 1536 bytes shows
	                    // as 1.50 KB.
	                    lbl_FileSize.Text = string.Format("{0:N} KB", (Convert.ToDecimal(f.Length) / 1024));
	                    // The bare name is shown with an ellipsis when it is too long, while the
	                    // full path stays in the address box.
	                    lbl_FileName.Text = f.Name;

						lbl_FileName.Visible = true;
						lbl_FileNameHeader.Visible = true;
						lbl_FileSizeHeader.Visible = true;
						lbl_FileSize.Visible = true;
					}
					catch(Exception) { throw;}
				}
			}
		}

		private void txt_FileAddress_TextChanged(object sender, System.EventArgs e)
		{
			// set Valid property on wizard
			if (txt_FileAddress.Text != "")
			{
				// Only a non-empty path enables Next and the edit button; the box is read-only and
				// filled only by the file dialog.
				this.Valid = true; // enable next step
				// Nothing on this page turns these off again, which holds because the dialog only
				// ever writes another non-empty path.
				btn_ConfigEdit.Enabled = true;
			}
		}

		#endregion

		private void btn_ConfigEdit_Click(object sender, System.EventArgs e)
		{
			// Resume first, then set Edit, so PerformNext goes to the next page and
			// OnWizardNextClick takes the edit path.
			wizard.ResumeFromCurrentPage();
			// display config edit dialog
			ConfigMode = ConfigModes.Edit;
			wizard.PerformNext();
		}

		#region Control Init
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() 
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txt_FileAddress = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btn_ConfigEdit = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.cbx_ConfigName = new System.Windows.Forms.ComboBox();
			this.lbl_FileSizeHeader = new System.Windows.Forms.Label();
			this.lbl_FileSize = new System.Windows.Forms.Label();
			this.lbl_FileName = new System.Windows.Forms.Label();
			this.lbl_FileNameHeader = new System.Windows.Forms.Label();
			this.btn_Browse = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(27, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(54, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = Properties.SRB_Strings_Resources.Datoteka;
			// 
			// txt_FileAddress
			// 
			this.txt_FileAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txt_FileAddress.BackColor = System.Drawing.Color.White;
			this.txt_FileAddress.Location = new System.Drawing.Point(99, 37);
			this.txt_FileAddress.Name = "txt_FileAddress";
			this.txt_FileAddress.ReadOnly = true;
			this.txt_FileAddress.Size = new System.Drawing.Size(337, 20);
			this.txt_FileAddress.TabIndex = 0;
			this.txt_FileAddress.TextChanged += new System.EventHandler(this.txt_FileAddress_TextChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.btn_ConfigEdit);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.cbx_ConfigName);
			this.groupBox1.Location = new System.Drawing.Point(19, 217);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(513, 65);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = Properties.SRB_Strings_Resources.Konfiguracija_uvoza_datoteke;
			// 
			// btn_ConfigEdit
			// 
			this.btn_ConfigEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btn_ConfigEdit.Enabled = false;
			this.btn_ConfigEdit.Image = global::Core.Properties.Resources.ConfigEdit__16x16;
			this.btn_ConfigEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_ConfigEdit.Location = new System.Drawing.Point(281, 27);
			this.btn_ConfigEdit.Name = "btn_ConfigEdit";
			this.btn_ConfigEdit.Size = new System.Drawing.Size(49, 23);
			this.btn_ConfigEdit.TabIndex = 3;
			this.btn_ConfigEdit.Text = "Edit";
			this.btn_ConfigEdit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn_ConfigEdit.UseVisualStyleBackColor = true;
			this.btn_ConfigEdit.Visible = false;
			this.btn_ConfigEdit.Click += new System.EventHandler(this.btn_ConfigEdit_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(25, 31);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(37, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = Properties.SRB_Strings_Resources.Naziv;
			// 
			// cbx_ConfigName
			// 
			this.cbx_ConfigName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbx_ConfigName.FormattingEnabled = true;
			this.cbx_ConfigName.Items.AddRange(new object[] {
			                                                 	Properties.SRB_Strings_Resources._nova_konfiguracija_});
			this.cbx_ConfigName.Location = new System.Drawing.Point(80, 28);
			this.cbx_ConfigName.Name = "cbx_ConfigName";
			this.cbx_ConfigName.Size = new System.Drawing.Size(195, 21);
			this.cbx_ConfigName.TabIndex = 2;
			this.cbx_ConfigName.SelectedIndexChanged += new System.EventHandler(this.cbx_ConfigName_SelectedIndexChanged);
			// 
			// lbl_FileSizeHeader
			// 
			this.lbl_FileSizeHeader.AutoSize = true;
			this.lbl_FileSizeHeader.Location = new System.Drawing.Point(34, 105);
			this.lbl_FileSizeHeader.Name = "lbl_FileSizeHeader";
			this.lbl_FileSizeHeader.Size = new System.Drawing.Size(92, 13);
			this.lbl_FileSizeHeader.TabIndex = 4;
			this.lbl_FileSizeHeader.Text = Properties.SRB_Strings_Resources.Veličina_datoteke;
			this.lbl_FileSizeHeader.Visible = false;
			// 
			// lbl_FileSize
			// 
			this.lbl_FileSize.Location = new System.Drawing.Point(133, 105);
			this.lbl_FileSize.Name = "lbl_FileSize";
			this.lbl_FileSize.Size = new System.Drawing.Size(200, 13);
			this.lbl_FileSize.TabIndex = 6;
			// 
			// lbl_FileName
			// 
			this.lbl_FileName.AutoEllipsis = true;
			this.lbl_FileName.Location = new System.Drawing.Point(133, 83);
			this.lbl_FileName.Name = "lbl_FileName";
			this.lbl_FileName.Size = new System.Drawing.Size(200, 13);
			this.lbl_FileName.TabIndex = 8;
			// 
			// lbl_FileNameHeader
			// 
			this.lbl_FileNameHeader.AutoSize = true;
			this.lbl_FileNameHeader.Location = new System.Drawing.Point(44, 83);
			this.lbl_FileNameHeader.Name = "lbl_FileNameHeader";
			this.lbl_FileNameHeader.Size = new System.Drawing.Size(82, 13);
			this.lbl_FileNameHeader.TabIndex = 7;
			this.lbl_FileNameHeader.Text = Properties.SRB_Strings_Resources.Naziv_datoteke;
			this.lbl_FileNameHeader.Visible = false;
			// 
			// btn_Browse
			// 
			this.btn_Browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_Browse.Image = global::Core.Properties.Resources.k_find_16x16;
			this.btn_Browse.Location = new System.Drawing.Point(442, 36);
			this.btn_Browse.Name = "btn_Browse";
			this.btn_Browse.Size = new System.Drawing.Size(36, 23);
			this.btn_Browse.TabIndex = 1;
			this.btn_Browse.UseVisualStyleBackColor = true;
			this.btn_Browse.Click += new System.EventHandler(this.btn_Browse_Click);
			// 
			// FileBrowsePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lbl_FileName);
			this.Controls.Add(this.lbl_FileNameHeader);
			this.Controls.Add(this.lbl_FileSize);
			this.Controls.Add(this.lbl_FileSizeHeader);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txt_FileAddress);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btn_Browse);
			this.Name = "FileBrowsePage";
			this.Size = new System.Drawing.Size(550, 301);
			this.Load += new System.EventHandler(this.FileBrowsePage_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
