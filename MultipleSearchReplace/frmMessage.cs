/*
 * Builds a fixed-size dialog with a label above a read-only, scrollable multiline text box and an
 * OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Shows a message with a longer text below it, such as the errors of a run.
    /// </summary>
    public class frmMessage : CustomForm
    {
        /// <summary>
        /// Both are public and get no text here, so their content is set on the instance.
        /// </summary>
        public Label lblMsg;
        public TextBox txtMsg;
        private Button btnOK;

        public frmMessage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMsg = new Label();
            this.txtMsg = new TextBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.lblMsg.SetBounds(12, 9, 460, 20);
            this.txtMsg.SetBounds(12, 32, 460, 220);
            this.txtMsg.Multiline = true;
            this.txtMsg.ReadOnly = true;
            this.txtMsg.ScrollBars = ScrollBars.Both;
            this.btnOK.SetBounds(397, 260, 75, 23);
            this.btnOK.Text = TranslateHelper.Translate("OK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(484, 292);
            this.Controls.AddRange(new Control[] { this.lblMsg, this.txtMsg, this.btnOK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = Module.ApplicationTitle;
            this.ResumeLayout(false);
        }
    }
}
