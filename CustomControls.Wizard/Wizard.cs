using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CustomControls.Wizard
{
	/// <summary>
	/// Step by step wizard control hosting a sequence of WizardStepPage instances.
	/// </summary>
	public class Wizard : System.Windows.Forms.UserControl
	{
		#region Controls

		/// <summary>
		/// List of Steps in this wizard
		/// </summary>
		private List<WizardStepPage> pages = new List<WizardStepPage>();

		/// <summary>
		/// Current step we are on.
		/// Not a pointer to avoid problems relating to
		/// the step delegate handling
		/// </summary>
		private WizardStepPage currentPage = null;

		/// <summary>
		/// Position marker to the current State
		/// </summary>
		private int currentPosition = 0;

		/// <summary>
		/// Marker set when Finish requested without
		/// a page change
		/// </summary>
		private bool finishOnCurrent = false;

		private System.ComponentModel.IContainer components;

		private Button btn_Back;
		private Button btn_Next;
		private Button btn_Cancel;
		private Button btn_Finish;
		private StepPanel stepPanel;
		private Panel pnl_NavigationButtons;
		private Panel pnl_3DEffect_1;
		private Panel pnl_3DEffect_2;
		private Panel pnl_Content;
		private FlowLayoutPanel flowLayoutPanel1;


		#endregion

		#region Constructor

		public Wizard()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a new page to the end of the wizard
		/// </summary>
		/// <param name="newPage">Page to add</param>
		public void AddPage(WizardStepPage newPage)
		{
			// The first page added becomes currentPage. AddPage neither shows the page nor wires
			// its handlers; that happens in RefreshWizard.
			if (pages.Count == 0)
			{
				currentPage = newPage;
			}

			pages.Add(newPage);
			// Steps and pages are appended in the same order, so the step index passed to
			// SetCurrentStep equals the page index.
			stepPanel.AddStep(newPage.StepName);
		}
		
		/// <summary>
		/// Causes the wizard to go directly to the finish
		/// page on the current step. Once activated, the wizard
		/// will end on the current page and not proceed through to the end
		/// of added steps.
		/// Once a finish point has been set, it is no longer possible to 
		/// change the page until the ResumeFromCurrentPage function is called.
		/// </summary>
		public void FinishOnCurrentPage()
		{
			// Moving the position to the last index makes RefreshControlButtons show Finish
			// instead of Next. currentPage is left as it is, so the displayed page does not
			// change.
			finishOnCurrent = true;
			this.currentPosition = pages.Count - 1;
			RefreshControlButtons();
			// RefreshControlButtons only ever hides Back while finishOnCurrent is set, so a Back
			// button that is already showing has to be hidden here.
			this.btn_Back.Visible = false;
		}

		/// <summary>
		/// Invoked after the FinishOnCurrentPage function. Clears
		/// the current 'finish' page to allow the user to proceed
		/// on through to the finish. Letting applications put in
		/// points at which the wizard ends prematurely. 
		/// </summary>
		public void ResumeFromCurrentPage()
		{
			finishOnCurrent = false;

			// currentPosition was overwritten by FinishOnCurrentPage, so the index is recovered by
			// StepName. FindIndex returns the first match, or -1 if none. Step names therefore
			// need to differ between pages.
			int cp = pages.FindIndex(
				delegate(WizardStepPage page)
				{
					return (page.StepName == currentPage.StepName);
				});

			this.currentPosition = cp;

			RefreshControlButtons();
		}

		/// <summary>
		/// Forces a skip to a given page in the wizard.
		/// In Release, there is no check on the valid property of the current page.
		/// </summary>
		/// <param name="index">Index of page to go to</param>
		public void SkipToPage(int index)
		{
			if (index < 0 || index >= pages.Count)
			{
				throw new ArgumentException("Index is not in the bounds of Pages collection");
			}

			this.currentPosition = index;
			// RefreshWizard unhooks the page being left before it shows the new one.
			this.RefreshWizard();
		}

		/// <summary>
		/// Redraws the step panel targeting the current page and step
		/// </summary>
		public void DrawStepPanel()
		{
			stepPanel.Draw();
		}

		/// <summary>
		/// Returns a step at the given index
		/// </summary>
		/// <param name="index">Index of step requested</param>
		/// <returns>Wizard Step Page requested</returns>
		public WizardStepPage GetPage(int index)
		{
			return pages[index];
		}

		/// <summary>
		/// Allows for client based invocation of the Next buttons
		/// Handler for the current page
		/// </summary>
		public void PerformNext()
		{
			// This goes through the same veto as a user click. The null sender and args are never
			// read by the handler.
			this.btnNext_Clicked(null, null);
		}

		#endregion

		#region Action Handlers

		/// <summary>
		/// Invoked when the next button has been clicked by the user.
		/// Next step is enabled only when valid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnNext_Clicked(object sender, EventArgs e) 
		{
			// The current page's OnWizardNextClick runs through this event before the move. Any
			// subscriber that sets Cancel keeps the wizard on the page.
			CancelEventArgs args = new CancelEventArgs();
			OnNextClicked(args);

			if (!args.Cancel)
			{
				Next();
			}
		}

		/// <summary>
		/// Invoked when the back button has been clicked by the user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBack_Clicked(object sender, EventArgs e) 
		{
			CancelEventArgs args = new CancelEventArgs();
			OnBackClicked(args);

			if (!args.Cancel)
			{
				Back();
			}
		}

		/// <summary>
		/// Invoked when the cancel button has been clicked by the user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Clicked(object sender, EventArgs e)
		{
			CancelEventArgs args = new CancelEventArgs();
			OnCancelClicked(args);

			if (!args.Cancel)
			{
				Cancel();
			}
		}

		/// <summary>
		/// Invoked when the finish button has been clicked by the user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFinish_Clicked(object sender, EventArgs e)
		{
			CancelEventArgs args = new CancelEventArgs();
			OnFinishClicked(args);

			if (!args.Cancel)
			{
				Finish();
			}
		}

		/// <summary>
		/// Invoked when the current pages Valid property has been changed and customers are interested in this change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void currentPage_ValidChanged(Object o, EventArgs e)
		{
			this.RefreshControlButtons();
		}

		#endregion

		#region Control Functions

		/// <summary>
		/// Default control button implementation, movement to next page
		/// </summary>
		private void Next()
		{
			// The position must stay below pages.Count, or RefreshWizard throws when it indexes
			// pages; on the last page (PerformNext can still be called there) the wizard stays put.
			if (currentPosition == pages.Count - 1) return;
			currentPosition++;
			RefreshWizard();
		}

		/// <summary>
		/// Default control button implementation, movement to previous page
		/// </summary>
		private void Back()
		{
			// The Back button is hidden at position 0, so a click cannot take the position below
			// zero.
			currentPosition--;
			RefreshWizard();
		}

		/// <summary>
		/// Default control button implementation, direct exit from function (no implementation)
		/// </summary>
		private void Cancel()
		{
		}

		/// <summary>
		/// Default control button implementation, direct exit from function (no implementation)
		/// </summary>
		private void Finish()
		{
		}

		#endregion

		#region Delegates and Events

		public delegate void NextClicked(Object o, CancelEventArgs e);
		public delegate void BackClicked(Object o, CancelEventArgs e);
		public delegate void CancelClicked(Object o, CancelEventArgs e);
		public delegate void FinishClicked(Object o, CancelEventArgs e);

		public event NextClicked NextClickedHandler;
		public event BackClicked BackClickedHandler;
		public event CancelClicked CancelClickedHandler;
		public event FinishClicked FinishClickedHandler;

		protected void OnNextClicked(CancelEventArgs args)
		{
			if (NextClickedHandler != null)
			{
				// All subscribers share one args object, so a later subscriber can overwrite a
				// Cancel set by an earlier one.
				NextClickedHandler(this, args);
			}
		}

		protected void OnBackClicked(CancelEventArgs args)
		{
			if (BackClickedHandler != null)
			{
				BackClickedHandler(this, args);
			}
		}

		protected void OnCancelClicked(CancelEventArgs args)
		{
			if (CancelClickedHandler != null)
			{
				CancelClickedHandler(this, args);
			}
		}

		protected void OnFinishClicked(CancelEventArgs args)
		{
			if (FinishClickedHandler != null)
			{
				FinishClickedHandler(this, args);
			}
		}

		#endregion

		#region Control Display Refresh Handlers

		/// <summary>
		/// Official method for refreshing the entire wizard display
		/// </summary>
		public void RefreshWizard()
		{
			// Delegates are removed by target and method, so this must run before currentPage
			// changes. Otherwise the new page's handlers would be removed and the old page's would
			// keep firing. Removing a handler that was never added does nothing.
			NextClickedHandler -= new NextClicked(this.currentPage.OnWizardNextClick);
			BackClickedHandler -= new BackClicked(this.currentPage.OnWizardBackClick);
			CancelClickedHandler -= new CancelClicked(this.currentPage.OnWizardCancelClick);
			FinishClickedHandler -= new FinishClicked(this.currentPage.OnWizardFinishClick);

			this.currentPage.ValidChanged -= new WizardStepPage.ValidChangedHandler(currentPage_ValidChanged);

			// currentPosition must be a valid index here.
			this.currentPage = pages[currentPosition];

			NextClickedHandler += new NextClicked(this.currentPage.OnWizardNextClick);
			BackClickedHandler += new BackClicked(this.currentPage.OnWizardBackClick);
			CancelClickedHandler += new CancelClicked(this.currentPage.OnWizardCancelClick);
			FinishClickedHandler += new FinishClicked(this.currentPage.OnWizardFinishClick);

			// Valid changes on the shown page re-enable or disable Next and Finish.
			currentPage.ValidChanged += new WizardStepPage.ValidChangedHandler(currentPage_ValidChanged);

			this.RefreshContent();
			this.RefreshControlButtons();
		}

		/// <summary>
		/// Internal to class. Forces a new page to display and notifies
		/// the StepPanel control that a new page has been targeted
		/// as the curent screen
		/// </summary>
		private void RefreshContent()
		{
			// Clear detaches the previous page without disposing it, so Back can display it again.
			pnl_Content.Controls.Clear();
			pnl_Content.Controls.Add(currentPage);
			currentPage.Dock = DockStyle.Fill;
			stepPanel.SetCurrentStep(currentPosition);
		}

		/// <summary>
		/// Similiar to private RefreshContent but does with
		/// only button refreshes
		/// </summary>
		private void RefreshControlButtons()
		{
			// Layout is suspended so the visibility changes below are laid out once in the flow
			// panel.
			this.flowLayoutPanel1.SuspendLayout();

			if (currentPosition == 0) 
			{
				this.btn_Back.Visible = false;
			}
			else if (!finishOnCurrent)
			{
				this.btn_Back.Visible = true;
			}
			
			// On the last index Finish replaces Next. FinishOnCurrentPage relies on this to end on
			// an earlier page.
			if (this.currentPosition == (pages.Count - 1))
			{
				this.btn_Next.Visible = false;
				this.btn_Finish.Visible = true;
			}
			else
			{
				this.btn_Next.Visible = true;
				this.btn_Finish.Visible = false;
			}

			// Only Next and Finish follow validity; Back and Cancel stay enabled.
			if (!currentPage.Valid) 
			{
				this.btn_Next.Enabled = false;
				this.btn_Finish.Enabled = false;
			}
			else
			{
				this.btn_Next.Enabled = true;
				this.btn_Finish.Enabled = true;
			}

			this.flowLayoutPanel1.ResumeLayout(true);
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard));
			this.btn_Back = new System.Windows.Forms.Button();
			this.btn_Next = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.btn_Finish = new System.Windows.Forms.Button();
			this.pnl_NavigationButtons = new System.Windows.Forms.Panel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.pnl_3DEffect_1 = new System.Windows.Forms.Panel();
			this.pnl_3DEffect_2 = new System.Windows.Forms.Panel();
			this.pnl_Content = new System.Windows.Forms.Panel();
			this.stepPanel = new CustomControls.Wizard.StepPanel();
			this.pnl_NavigationButtons.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btn_Back
			// 
			this.btn_Back.Location = new System.Drawing.Point(22, 3);
			this.btn_Back.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.btn_Back.Name = "btn_Back";
			this.btn_Back.Size = new System.Drawing.Size(75, 23);
			this.btn_Back.TabIndex = 0;
			this.btn_Back.Text = "< Back";
			this.btn_Back.UseVisualStyleBackColor = true;
			this.btn_Back.Click += new System.EventHandler(this.btnBack_Clicked);
			// 
			// btn_Next
			// 
			this.btn_Next.Location = new System.Drawing.Point(97, 3);
			this.btn_Next.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.btn_Next.Name = "btn_Next";
			this.btn_Next.Size = new System.Drawing.Size(75, 23);
			this.btn_Next.TabIndex = 1;
			this.btn_Next.Text = "Next >";
			this.btn_Next.UseVisualStyleBackColor = true;
			this.btn_Next.Click += new System.EventHandler(this.btnNext_Clicked);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_Cancel.Location = new System.Drawing.Point(636, 11);
			this.btn_Cancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 2;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.btnCancel_Clicked);
			// 
			// btn_Finish
			// 
			this.btn_Finish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_Finish.Location = new System.Drawing.Point(172, 3);
			this.btn_Finish.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.btn_Finish.Name = "btn_Finish";
			this.btn_Finish.Size = new System.Drawing.Size(75, 23);
			this.btn_Finish.TabIndex = 3;
			this.btn_Finish.Text = "Finish";
			this.btn_Finish.UseVisualStyleBackColor = true;
			this.btn_Finish.Visible = false;
			this.btn_Finish.Click += new System.EventHandler(this.btnFinish_Clicked);
			// 
			// pnl_NavigationButtons
			// 
			this.pnl_NavigationButtons.Controls.Add(this.flowLayoutPanel1);
			this.pnl_NavigationButtons.Controls.Add(this.pnl_3DEffect_1);
			this.pnl_NavigationButtons.Controls.Add(this.btn_Cancel);
			this.pnl_NavigationButtons.Controls.Add(this.pnl_3DEffect_2);
			this.pnl_NavigationButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnl_NavigationButtons.Location = new System.Drawing.Point(0, 299);
			this.pnl_NavigationButtons.Name = "pnl_NavigationButtons";
			this.pnl_NavigationButtons.Size = new System.Drawing.Size(722, 45);
			this.pnl_NavigationButtons.TabIndex = 9;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.Controls.Add(this.btn_Finish);
			this.flowLayoutPanel1.Controls.Add(this.btn_Next);
			this.flowLayoutPanel1.Controls.Add(this.btn_Back);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(378, 8);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(247, 30);
			this.flowLayoutPanel1.TabIndex = 4;
			// 
			// pnl_3DEffect_1
			// 
			this.pnl_3DEffect_1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.pnl_3DEffect_1.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnl_3DEffect_1.Location = new System.Drawing.Point(0, 1);
			this.pnl_3DEffect_1.Name = "pnl_3DEffect_1";
			this.pnl_3DEffect_1.Size = new System.Drawing.Size(722, 1);
			this.pnl_3DEffect_1.TabIndex = 5;
			// 
			// pnl_3DEffect_2
			// 
			this.pnl_3DEffect_2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnl_3DEffect_2.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnl_3DEffect_2.Location = new System.Drawing.Point(0, 0);
			this.pnl_3DEffect_2.Name = "pnl_3DEffect_2";
			this.pnl_3DEffect_2.Size = new System.Drawing.Size(722, 1);
			this.pnl_3DEffect_2.TabIndex = 4;
			// 
			// pnl_Content
			// 
			this.pnl_Content.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnl_Content.Location = new System.Drawing.Point(172, 0);
			this.pnl_Content.Name = "pnl_Content";
			this.pnl_Content.Size = new System.Drawing.Size(550, 301);
			this.pnl_Content.TabIndex = 10;
			// 
			// stepPanel
			// 
			this.stepPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.stepPanel.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.stepPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepPanel.BackgroundImage")));
			this.stepPanel.Location = new System.Drawing.Point(0, 0);
			this.stepPanel.Name = "stepPanel";
			this.stepPanel.Size = new System.Drawing.Size(174, 301);
			this.stepPanel.TabIndex = 4;
			// 
			// Wizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnl_NavigationButtons);
			this.Controls.Add(this.stepPanel);
			this.Controls.Add(this.pnl_Content);
			this.Name = "Wizard";
			this.Size = new System.Drawing.Size(722, 344);
			this.pnl_NavigationButtons.ResumeLayout(false);
			this.pnl_NavigationButtons.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

	}
}
