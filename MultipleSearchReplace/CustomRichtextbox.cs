/*
 * RichTextBox that also keeps the editor's per-file state: the file path, a text snapshot in
 * OldText, and the start and end positions of highlighted matches. Setting Filepath also shows the
 * path in the main form's lblEditorFilepath when frmMain.Instance exists.
 */
using System.Collections;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    public class CustomRichtextbox : RichTextBox
    {
        private string _Filepath = "";
        public string OldText = "";

        public ArrayList alResultMatchesSpos = new ArrayList();
        public ArrayList alResultMatchesEpos = new ArrayList();

        bool _Initialized = false;

        public CustomRichtextbox() : base()
        {
        }

        public string Filepath
        {
            get
            {
                return _Filepath;
            }
            set
            {
                _Filepath = value;
                if (frmMain.Instance != null)
                {
                    frmMain.Instance.lblEditorFilepath.Text = value;
                }
            }
        }

        public bool Initialized
        {
            get
            {
                return _Initialized;
            }
            set
            {
                // Setting false replaces both position lists and clears OldText and the path. The
                // path is written through the field, so the main form's label keeps its previous
                // text. Setting true leaves all state as it is.
                if (value == false)
                {
                    alResultMatchesSpos = new ArrayList();
                    alResultMatchesEpos = new ArrayList();

                    OldText = "";

                    _Filepath = "";
                }

                _Initialized = value;
            }
        }
    }
}
