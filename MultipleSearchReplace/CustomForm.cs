using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// The base of the program's dialogs: opened over the main window, not in the task bar.
    /// </summary>
    public class CustomForm : Form
    {
        public CustomForm()
        {
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
        }
    }
}
