/*
 * Lets the user choose the delimiter and comment text for splitting an import file, and shows the
 * parsed rows in a read-only grid. Each radio-button or text change writes its value into the
 * shared ImportWizardController's FileEngine and then calls LoadDataFromFile.
 * SetUpForConfiguration fills the controls from the controller's CurrentConfiguration while their
 * handlers are detached, then pushes those values to the FileEngine and loads. On Next, the whole
 * page is handed to FillConfigSettings.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;

namespace Core.Wizard_Steps
{
	public class ColumnFormatPage : WizardStepPage
	{
		private CustomControls.Wizard.Wizard wizard;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.DataGridView mainGrid;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel pnl_RadioButtonsGroup;
		public System.Windows.Forms.TextBox txt_Char;
		public System.Windows.Forms.RadioButton rbtn_Char;
		public System.Windows.Forms.RadioButton rbtn_Tab;
		public System.Windows.Forms.RadioButton rbtn_Space;
		public System.Windows.Forms.RadioButton rbtn_Comma;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txt_Comment;
		private System.Windows.Forms.Label label1;

		public ColumnFormatPage(CustomControls.Wizard.Wizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();

			// set default options
			rbtn_Comma.Checked = true;
		}

		// set data grid view
		public void SetGridData(DataTable data)
		{
			// Clearing the columns and the source before rebinding drops columns left from the
			// previous table, including an added "col2", so they never pile up.
			mainGrid.Columns.Clear();
			mainGrid.DataSource = null;
			mainGrid.DataSource = data;

			// set them fancy column settings
			if (mainGrid.Columns.Count > 1 && mainGrid.Columns.Count <= 5)
				foreach (DataGridViewColumn c in mainGrid.Columns)
					c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			else
			{
				if (mainGrid.Columns.Count == 1) // special case
				{
					mainGrid.Columns[0].Width = 67;
					// The filler is unbound, so it never reaches the DataTable that GetDataTable
					// returns.
					mainGrid.Columns.Add("col2", "");
					mainGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				}
				else
					foreach (DataGridViewColumn c in mainGrid.Columns)
						c.Width = 100;
			}
		}
		public DataTable GetDataTable()
		{
			return (DataTable)mainGrid.DataSource;
		}

		// Special case for "config edit" mode
		public void SetMainGrid(DataGridView view)
		{
			// The designer grid stays in Controls, and its SelectionChanged wiring is not moved to
			// this view. From here on, SetGridData and GetDataTable work on the new view.
			this.mainGrid = view;
			this.Controls.Add(view);
		}

		public void SetUpForConfiguration()
		{
			// set up main state controll vars - comment char, old config file ect
			txt_Comment.TextChanged -= new EventHandler(txt_Comment_TextChanged);
			rbtn_Char.CheckedChanged -= new EventHandler(DelimiterChanged);
			rbtn_Comma.CheckedChanged -= new EventHandler(DelimiterChanged);
			rbtn_Space.CheckedChanged -= new EventHandler(DelimiterChanged);
			rbtn_Tab.CheckedChanged -= new EventHandler(DelimiterChanged);


			txt_Comment.Text = ImportWizardController.Instance().CurrentConfiguration.CommentChar;
			// Only comma, space and tab have their own buttons; any other delimiter selects the
			// custom button and is shown in txt_Char.
			if (ImportWizardController.Instance().CurrentConfiguration.Delimiter == ',')
				rbtn_Comma.Checked = true;
			else if (ImportWizardController.Instance().CurrentConfiguration.Delimiter == ' ')
				rbtn_Space.Checked = true;
			else if (ImportWizardController.Instance().CurrentConfiguration.Delimiter == '\t')
				rbtn_Tab.Checked = true;
			else
			{
				rbtn_Char.Checked = true;
				// DelimiterChanged, which enables the box, is detached here.
				txt_Char.Enabled = true;
				// txt_Char's TextChanged handler was not detached, so this assignment already sets
				// the FileEngine delimiter and loads the file.
				txt_Char.Text = ImportWizardController.Instance().CurrentConfiguration.Delimiter.ToString();
			}

			// Reattached only after the controls hold the configuration, so from now on only user
			// edits reload the file.
			txt_Comment.TextChanged += new EventHandler(txt_Comment_TextChanged);
			rbtn_Char.CheckedChanged += new EventHandler(DelimiterChanged);
			rbtn_Comma.CheckedChanged += new EventHandler(DelimiterChanged);
			rbtn_Space.CheckedChanged += new EventHandler(DelimiterChanged);
			rbtn_Tab.CheckedChanged += new EventHandler(DelimiterChanged);


			// load all the data into the file engine.
			// This is required if we jump straight through into the 
			// config edit mode so that the datatable gets loaded correctly.
			
			ImportWizardController.Instance().FileEngine.Comment = txt_Comment.Text;
			// Taken from the configuration rather than from the buttons, because the handlers that
			// would copy it were detached.
			ImportWizardController.Instance().FileEngine.Delimiter = ImportWizardController.Instance().CurrentConfiguration.Delimiter;
				
			// go for it
			ImportWizardController.Instance().LoadDataFromFile();

		}		


		public override string StepName
		{
			get { return Properties.SRB_Strings_Resources._2_Raspored_kolona; }
		}

		private void DelimiterChanged(object sender, System.EventArgs e)
		{			
			// Kept only if no button is checked.
			char selectedDelim = ImportWizardController.Instance().FileEngine.DefaultDelimiter;
			
			if (rbtn_Comma.Checked) selectedDelim = ',';
			else if (rbtn_Space.Checked) selectedDelim = ' ';
			else if (rbtn_Tab.Checked) selectedDelim = '\t';
			else if (rbtn_Char.Checked) // if this is checked don't do the rest of the shit here
			{
				// The custom character button enables the text box and applies a character already
				// in it; an empty box never becomes the delimiter.
				txt_Char.Enabled = true;
				txt_Char.Focus();
				txt_Char_TextChanged(sender, e);
				return;
			}

			// Any fixed choice disables the custom box, but its text stays and is reapplied when
			// the custom button is chosen again.
			txt_Char.Enabled = false;
			this.Cursor = Cursors.WaitCursor;

			// The delimiter must be set before the load, which reads it from the FileEngine.
			ImportWizardController.Instance().FileEngine.Delimiter = selectedDelim;
			ImportWizardController.Instance().LoadDataFromFile();

			this.Cursor = Cursors.Default;
		}

		#region For Wizard
		/// <summary>
		/// The page never blocks Next.
		/// </summary>
		public override bool Valid { get { return true; } }

		public override void OnWizardNextClick(object o, System.ComponentModel.CancelEventArgs args)
		{
			// transfer all settings collected from this page
			ImportWizardController.Instance().FillConfigSettings(this);
		}
		#endregion

		#region Event Handlers
		private void txt_Char_TextChanged(object sender, System.EventArgs e)
		{
			// changed delimiter and load file
			if (txt_Char.Text != "")
			{
				this.Cursor = Cursors.WaitCursor;

				// MaxLength is 1 and the text is non-empty here, so Convert.ToChar gets exactly
				// one character; for example, typing ";" makes ';' the delimiter.
				ImportWizardController.Instance().FileEngine.Delimiter = Convert.ToChar(txt_Char.Text);
				ImportWizardController.Instance().LoadDataFromFile();

				this.Cursor = Cursors.Default;
			}
		}

		private void mainGrid_SelectionChanged(object sender, System.EventArgs e)
		{
			// no selection in this grid
			if (mainGrid.CurrentRow != null)
				mainGrid.CurrentRow.Selected = false;
		}
		#endregion

		private void txt_Comment_TextChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			// change comment char
			ImportWizardController.Instance().FileEngine.Comment = txt_Comment.Text;
			// Runs on every keystroke, even when the box becomes empty.
			ImportWizardController.Instance().LoadDataFromFile();

			this.Cursor = Cursors.Default;
		}

		private void txt_Comment_MouseDown(object sender, MouseEventArgs e)
		{
			// A click selects the whole comment text so it can be typed over.
			txt_Comment.SelectionStart = 0;
			txt_Comment.SelectionLength = txt_Comment.TextLength;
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

		/// <summary>
		/// Comma is checked and txt_Comment gets "*#" before their handlers are attached, so
		/// building the page triggers no load.
		/// </summary>
		private void InitializeComponent() 
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.mainGrid = new System.Windows.Forms.DataGridView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pnl_RadioButtonsGroup = new System.Windows.Forms.Panel();
			this.txt_Char = new System.Windows.Forms.TextBox();
			this.rbtn_Char = new System.Windows.Forms.RadioButton();
			this.rbtn_Tab = new System.Windows.Forms.RadioButton();
			this.rbtn_Space = new System.Windows.Forms.RadioButton();
			this.rbtn_Comma = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.txt_Comment = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.mainGrid)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.pnl_RadioButtonsGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainGrid
			// 
			this.mainGrid.AllowUserToAddRows = false;
			this.mainGrid.AllowUserToDeleteRows = false;
			this.mainGrid.AllowUserToResizeRows = false;
			this.mainGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.mainGrid.BackgroundColor = System.Drawing.Color.White;
			this.mainGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.mainGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.mainGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.mainGrid.DefaultCellStyle = dataGridViewCellStyle2;
			this.mainGrid.GridColor = System.Drawing.SystemColors.ControlLight;
			this.mainGrid.Location = new System.Drawing.Point(16, 15);
			this.mainGrid.MultiSelect = false;
			this.mainGrid.Name = "mainGrid";
			this.mainGrid.ReadOnly = true;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.mainGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.mainGrid.RowHeadersVisible = false;
			this.mainGrid.RowTemplate.Height = 18;
			this.mainGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.mainGrid.Size = new System.Drawing.Size(519, 149);
			this.mainGrid.TabIndex = 0;
			this.mainGrid.TabStop = false;
			this.mainGrid.SelectionChanged += new System.EventHandler(this.mainGrid_SelectionChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.pnl_RadioButtonsGroup);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txt_Comment);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(16, 170);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(519, 117);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = Properties.SRB_Strings_Resources.Znakovi_u_datoteci;
			// 
			// pnl_RadioButtonsGroup
			// 
			this.pnl_RadioButtonsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnl_RadioButtonsGroup.Controls.Add(this.txt_Char);
			this.pnl_RadioButtonsGroup.Controls.Add(this.rbtn_Char);
			this.pnl_RadioButtonsGroup.Controls.Add(this.rbtn_Tab);
			this.pnl_RadioButtonsGroup.Controls.Add(this.rbtn_Space);
			this.pnl_RadioButtonsGroup.Controls.Add(this.rbtn_Comma);
			this.pnl_RadioButtonsGroup.Location = new System.Drawing.Point(421, 19);
			this.pnl_RadioButtonsGroup.Name = "pnl_RadioButtonsGroup";
			this.pnl_RadioButtonsGroup.Size = new System.Drawing.Size(93, 94);
			this.pnl_RadioButtonsGroup.TabIndex = 4;
			// 
			// txt_Char
			// 
			this.txt_Char.Enabled = false;
			this.txt_Char.Location = new System.Drawing.Point(23, 69);
			this.txt_Char.MaxLength = 1;
			this.txt_Char.Name = "txt_Char";
			this.txt_Char.Size = new System.Drawing.Size(52, 20);
			this.txt_Char.TabIndex = 4;
			this.txt_Char.TextChanged += new System.EventHandler(this.txt_Char_TextChanged);
			// 
			// rbtn_Char
			// 
			this.rbtn_Char.AutoSize = true;
			this.rbtn_Char.Location = new System.Drawing.Point(3, 72);
			this.rbtn_Char.Name = "rbtn_Char";
			this.rbtn_Char.Size = new System.Drawing.Size(14, 13);
			this.rbtn_Char.TabIndex = 3;
			this.rbtn_Char.UseVisualStyleBackColor = true;
			this.rbtn_Char.CheckedChanged += new System.EventHandler(this.DelimiterChanged);
			// 
			// rbtn_Tab
			// 
			this.rbtn_Tab.AutoSize = true;
			this.rbtn_Tab.Location = new System.Drawing.Point(3, 49);
			this.rbtn_Tab.Name = "rbtn_Tab";
			this.rbtn_Tab.Size = new System.Drawing.Size(40, 17);
			this.rbtn_Tab.TabIndex = 2;
			this.rbtn_Tab.Text = "tab";
			this.rbtn_Tab.UseVisualStyleBackColor = true;
			this.rbtn_Tab.CheckedChanged += new System.EventHandler(this.DelimiterChanged);
			// 
			// rbtn_Space
			// 
			this.rbtn_Space.AutoSize = true;
			this.rbtn_Space.Location = new System.Drawing.Point(3, 26);
			this.rbtn_Space.Name = "rbtn_Space";
			this.rbtn_Space.Size = new System.Drawing.Size(59, 17);
			this.rbtn_Space.TabIndex = 1;
			this.rbtn_Space.Text = Properties.SRB_Strings_Resources.razmak;
			this.rbtn_Space.UseVisualStyleBackColor = true;
			this.rbtn_Space.CheckedChanged += new System.EventHandler(this.DelimiterChanged);
			// 
			// rbtn_Comma
			// 
			this.rbtn_Comma.AutoSize = true;
			this.rbtn_Comma.Checked = true;
			this.rbtn_Comma.Location = new System.Drawing.Point(3, 3);
			this.rbtn_Comma.Name = "rbtn_Comma";
			this.rbtn_Comma.Size = new System.Drawing.Size(50, 17);
			this.rbtn_Comma.TabIndex = 0;
			this.rbtn_Comma.TabStop = true;
			this.rbtn_Comma.Text = Properties.SRB_Strings_Resources.zarez;
			this.rbtn_Comma.UseVisualStyleBackColor = true;
			this.rbtn_Comma.CheckedChanged += new System.EventHandler(this.DelimiterChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(323, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(92, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = Properties.SRB_Strings_Resources.Znak_razdvajanja;
			// 
			// txt_Comment
			// 
			this.txt_Comment.Location = new System.Drawing.Point(29, 52);
			this.txt_Comment.Name = "txt_Comment";
			this.txt_Comment.Size = new System.Drawing.Size(108, 20);
			this.txt_Comment.TabIndex = 5;
			this.txt_Comment.Text = "*#";
			this.txt_Comment.TextChanged += new System.EventHandler(this.txt_Comment_TextChanged);
			this.txt_Comment.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txt_Comment_MouseDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(26, 31);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(111, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = Properties.SRB_Strings_Resources.Znak_linije_komentara;
			// 
			// ColumnFormatPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.groupBox1,
                                                                          this.mainGrid});
			this.Name = "ColumnFormatPage";
			this.Size = new System.Drawing.Size(550, 301);
			((System.ComponentModel.ISupportInitialize)(this.mainGrid)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.pnl_RadioButtonsGroup.ResumeLayout(false);
			this.pnl_RadioButtonsGroup.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
