using System.ComponentModel;
using System.Windows.Forms;
using Core.Properties;
using Core.Wizard_Steps;
using CustomControls.Wizard;

namespace Core
{
    /// <summary>
    /// The import dialog: a Wizard holding the five pages, handed to the controller with the form.
    /// </summary>
    public class WizardForm : Form
    {
        private Wizard wizard;

        public WizardForm()
        {
            wizard = new Wizard();
            wizard.Dock = DockStyle.Fill;
            this.Text = SRB_Strings_Resources.Uvoz_tačaka_iz_datoteke;
            this.ClientSize = wizard.Size;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(wizard);

            wizard.AddPage(new FileBrowsePage(wizard));
            wizard.AddPage(new ColumnFormatPage(wizard));
            wizard.AddPage(new ColumnAssociationPage(wizard));
            wizard.AddPage(new OutputParametersPage(wizard));
            wizard.AddPage(new FinalSettingsPage(wizard));

            ImportWizardController.Instance().SetWizard(wizard);
            ImportWizardController.Instance().SetWizardForm(this);

            // Wizard.Cancel does nothing by itself; the form closes on it.
            wizard.CancelClickedHandler += new Wizard.CancelClicked(wizard_CancelClicked);
            // Cancel and the close box clear the cache as Finish does, so the next run reads the file again.
            this.FormClosed += delegate { ImportWizardController.Instance().ResetController(); };
            wizard.RefreshWizard();
        }

        private void wizard_CancelClicked(object o, CancelEventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
