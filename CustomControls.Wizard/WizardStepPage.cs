using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CustomControls.Wizard
{
	/// <summary>
	/// Base class for a single page hosted by the Wizard control.
	/// </summary>
	public class WizardStepPage : System.Windows.Forms.UserControl
	{
		#region Properties

		/// <summary>
		/// Name of the current step (position should be 
		/// explicit in the name)
		/// </summary>
		public virtual string StepName
		{
			// Subclasses override this. ResumeFromCurrentPage locates the page by this name, so
			// each page needs its own.
			get { return ""; }
		}

		#endregion

		#region Delegates and Events

		public delegate void ValidChangedHandler(Object o, System.EventArgs e);

		public event ValidChangedHandler ValidChanged;

		#endregion

		#region Constructor

		public WizardStepPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Called through the wizard's event before it moves. Set args.Cancel to stay on this page.
		/// </summary>
		public virtual void OnWizardNextClick(Object o, CancelEventArgs args)
		{
		}

		public virtual void OnWizardBackClick(Object o, CancelEventArgs args)
		{
		}

		public virtual void OnWizardCancelClick(Object o, CancelEventArgs args)
		{
		}

		public virtual void OnWizardFinishClick(Object o, CancelEventArgs args)
		{
		}

		#endregion

		public virtual bool Valid
		{
			get
			{
				return valid;
			}
			set
			{
				// ValidChanged is raised on every set, even when the value is unchanged.
				valid = value;
				OnValidChanged();
			}
		}


		/// <summary>
		/// Defaults to false, so Next and Finish are disabled until the page sets Valid.
		/// </summary>
		private bool valid;

		private void OnValidChanged()
		{
			// The event is raised with null sender and args; the wizard's handler reads neither.
			if (ValidChanged != null)
				ValidChanged(null, null);
		}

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
			components = new System.ComponentModel.Container();
			// 
			// WizardStepPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

		}

		#endregion

		#endregion


		#region Controls

		private System.ComponentModel.IContainer components;

		#endregion
	}
}
