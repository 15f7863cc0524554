using System;
using System.ComponentModel;
using System.Windows.Forms;
using CustomControls.Wizard;
using Xunit;

public class WizardTests
{
	class Page : WizardStepPage
	{
		private string name;
		public bool Veto;
		public Page(string name) { this.name = name; }
		public override string StepName { get { return name; } }
		public override void OnWizardNextClick(object o, CancelEventArgs args) { args.Cancel = Veto; }
	}

	[Fact]
	public void WizardFollowsThePageRules()
	{
		Wizard wizard = new Wizard();
		Form form = new Form();
		form.Controls.Add(wizard);
		Page[] pages = { new Page("A"), new Page("B"), new Page("C") };
		foreach (Page page in pages) wizard.AddPage(page);
		form.Show();
		Func<string, Button> button = name => (Button)wizard.Controls.Find(name, true)[0];

		// The first page is shown, and Next stays disabled until that page is valid.
		wizard.RefreshWizard();
		Assert.NotNull(pages[0].Parent);
		Assert.False(button("btn_Next").Enabled);
		pages[0].Valid = true;
		Assert.True(button("btn_Next").Enabled);

		// A veto sets Cancel in OnWizardNextClick, so the page stays.
		pages[0].Veto = true;
		wizard.PerformNext();
		Assert.NotNull(pages[0].Parent);
		pages[0].Veto = false;
		wizard.PerformNext();
		Assert.Null(pages[0].Parent);
		Assert.NotNull(pages[1].Parent);
		Assert.True(button("btn_Back").Visible);
		button("btn_Back").PerformClick();
		Assert.NotNull(pages[0].Parent);

		wizard.PerformNext();
		// Finishing here hides Next and Back; resuming brings Next back and hides Finish.
		wizard.FinishOnCurrentPage();
		Assert.False(button("btn_Next").Visible);
		Assert.True(button("btn_Finish").Visible);
		Assert.False(button("btn_Back").Visible);
		wizard.ResumeFromCurrentPage();
		Assert.True(button("btn_Next").Visible);
		Assert.False(button("btn_Finish").Visible);

		wizard.SkipToPage(2);
		Assert.NotNull(pages[2].Parent);
		pages[2].Valid = true;
		Assert.True(button("btn_Finish").Enabled);
		// Next on the last page does not move past it.
		wizard.PerformNext();
		Assert.NotNull(pages[2].Parent);

		// Only indexes 0 to 2 are valid.
		Assert.Throws<ArgumentException>(() => wizard.SkipToPage(3));
		Assert.Throws<ArgumentException>(() => wizard.SkipToPage(-1));
		form.Close();
	}
}
