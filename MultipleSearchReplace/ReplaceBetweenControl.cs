/*
 * Two rows, each a check box beside a text box, hold the before and after replacement texts;
 * callers read the public controls directly.
 */
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// The texts that replace the two values a match lies between (the fdbefore and fdafter
    /// groups of the search).
    /// </summary>
    public class ReplaceBetweenControl : UserControl
    {
        public CheckBox chkTextBefore;
        public TextBox txtBetweenBefore;
        public CheckBox chkTextAfter;
        public TextBox txtBetweenAfter;

        public ReplaceBetweenControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fixed pixel bounds; layout is suspended while the four controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkTextBefore = new CheckBox();
            this.txtBetweenBefore = new TextBox();
            this.chkTextAfter = new CheckBox();
            this.txtBetweenAfter = new TextBox();
            this.SuspendLayout();
            this.chkTextBefore.SetBounds(0, 0, 160, 22);
            this.chkTextBefore.Text = TranslateHelper.Translate("Replace Text Before with");
            this.txtBetweenBefore.SetBounds(164, 0, 250, 22);
            this.chkTextAfter.SetBounds(0, 26, 160, 22);
            this.chkTextAfter.Text = TranslateHelper.Translate("Replace Text After with");
            this.txtBetweenAfter.SetBounds(164, 26, 250, 22);
            this.Controls.AddRange(new Control[] { this.chkTextBefore, this.txtBetweenBefore, this.chkTextAfter, this.txtBetweenAfter });
            this.ResumeLayout(false);
        }
    }
}
