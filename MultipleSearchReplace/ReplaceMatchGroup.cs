/*
 * One labelled row holds a group-name box and a value box; callers fill and read the two public
 * text boxes directly.
 */
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// The named group of a match that is replaced, and its new value.
    /// </summary>
    public class ReplaceMatchGroup : UserControl
    {
        public TextBox txtMatchGroupName;
        public TextBox txtMatchGroupValue;
        private Label lblName;
        private Label lblValue;

        public ReplaceMatchGroup()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtMatchGroupName = new TextBox();
            this.lblValue = new Label();
            this.txtMatchGroupValue = new TextBox();
            this.SuspendLayout();
            this.lblName.SetBounds(0, 2, 50, 20);
            this.lblName.Text = TranslateHelper.Translate("Group");
            this.txtMatchGroupName.SetBounds(52, 0, 100, 22);
            this.lblValue.SetBounds(158, 2, 50, 20);
            this.lblValue.Text = TranslateHelper.Translate("Value");
            this.txtMatchGroupValue.SetBounds(210, 0, 200, 22);
            this.Controls.AddRange(new Control[] { this.lblName, this.txtMatchGroupName, this.lblValue, this.txtMatchGroupValue });
            this.ResumeLayout(false);
        }
    }
}
