/*
 * Builds a fixed-size dialog whose label shows one fixed translated message, and whose OK button,
 * also pressed by Enter, closes it with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Shown when a run has reached the replace limit of the unregistered copy: it says so and
    /// closes.
    /// </summary>
    public class frmPleaseBuy : CustomForm
    {
        private Label lblMsg;
        private Button btnOK;

        public frmPleaseBuy()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMsg = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.lblMsg.SetBounds(12, 12, 360, 80);
            this.lblMsg.Text = ResTranslate.Some_Replaces_have_not_been_made__The_trial_version_is_limited_to_5_only_Replaces__n_nPlease_buy_the_full_version_for_unlimited_Replaces__;
            this.btnOK.SetBounds(297, 100, 75, 23);
            this.btnOK.Text = TranslateHelper.Translate("OK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(384, 135);
            this.Controls.AddRange(new Control[] { this.lblMsg, this.btnOK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = Module.ApplicationTitle;
            this.ResumeLayout(false);
        }
    }
}
