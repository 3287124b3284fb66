/*
 * The window is built on the first ShowConfirmation and then reused. Each call resets
 * ResultAction, fills the label and both boxes with the match highlighted, and shows the window
 * modelessly, owned by the main form. A button hides it and sets ResultAction. Cancel, or the user
 * closing the window, also sets the main form's cancel flag and answers SkipAll. The constructor
 * stores itself in Instance, so the last object made is the one reached statically.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Asks, per match, whether to replace. The replace loops fill the texts and positions, call
    /// ShowConfirmation and wait until ResultAction is set by one of the buttons. The window is
    /// made when it is first shown, so a command-line replace, which never asks, needs no display.
    /// </summary>
    public class frmReplaceConfirmation
    {
        public enum ResultActionEnum
        {
            /// <summary>
            /// Means no button has been pressed since ShowConfirmation reset it.
            /// </summary>
            NotSet,
            OK,
            OkForFile,
            OkForAll,
            Skip,
            SkipFile,
            SkipAll
        }

        public static frmReplaceConfirmation Instance = null;

        public ResultActionEnum ResultAction = ResultActionEnum.NotSet;
        public string ReplaceFromText = "";
        public string ReplaceToText = "";
        public string File = "";
        public int FromStart = 0;
        public int FromEnd = 0;
        public int ToStart = 0;
        public int ToEnd = 0;

        private CustomForm Dialog;
        private Label lblFile;
        private RichTextBox rtbFrom;
        private RichTextBox rtbTo;
        private CheckBox chkShowReplaceConfirmation;
        private FlowLayoutPanel pnlButtons;

        /// <summary>
        /// Unticked, the rest of the run replaces without asking and the option is saved off.
        /// </summary>
        public bool ShowReplaceConfirmation
        {
            get
            {
                // Before the window is built there is no checkbox to read, so confirmation counts
                // as on and nothing is dereferenced.
                return Dialog == null || chkShowReplaceConfirmation.Checked;
            }
        }

        public frmReplaceConfirmation()
        {
            Instance = this;
        }

        private void InitializeComponent()
        {
            this.Dialog = new CustomForm();
            this.lblFile = new Label();
            this.rtbFrom = new RichTextBox();
            this.rtbTo = new RichTextBox();
            this.chkShowReplaceConfirmation = new CheckBox();
            this.pnlButtons = new FlowLayoutPanel();
            this.lblFile.SetBounds(12, 8, 600, 20);
            this.rtbFrom.SetBounds(12, 30, 600, 120);
            this.rtbFrom.ReadOnly = true;
            this.rtbTo.SetBounds(12, 156, 600, 120);
            this.rtbTo.ReadOnly = true;
            this.chkShowReplaceConfirmation.SetBounds(12, 282, 300, 22);
            this.chkShowReplaceConfirmation.Text = TranslateHelper.Translate("Show Replace Confirmation Window");
            this.chkShowReplaceConfirmation.Checked = true;
            this.pnlButtons.SetBounds(12, 308, 600, 30);
            AddButton(TranslateHelper.Translate("Replace"), ResultActionEnum.OK);
            AddButton(TranslateHelper.Translate("Replace All in File"), ResultActionEnum.OkForFile);
            AddButton(TranslateHelper.Translate("Replace All"), ResultActionEnum.OkForAll);
            AddButton(TranslateHelper.Translate("Skip"), ResultActionEnum.Skip);
            AddButton(TranslateHelper.Translate("Skip File"), ResultActionEnum.SkipFile);
            AddButton(TranslateHelper.Translate("Skip All"), ResultActionEnum.SkipAll);
            Button btnCancel = new Button();
            btnCancel.Text = TranslateHelper.Translate("Cancel");
            btnCancel.AutoSize = true;
            btnCancel.Click += delegate { Cancel(); };
            this.pnlButtons.Controls.Add(btnCancel);
            this.Dialog.ClientSize = new Size(624, 346);
            this.Dialog.Controls.AddRange(new Control[] { this.lblFile, this.rtbFrom, this.rtbTo, this.chkShowReplaceConfirmation, this.pnlButtons });
            this.Dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Dialog.Text = TranslateHelper.Translate("Replace Confirmation");
            this.Dialog.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Cancel();
                }
            };
        }

        private void AddButton(string text, ResultActionEnum action)
        {
            Button btn = new Button();
            btn.Text = text;
            btn.AutoSize = true;
            // Each delegate captures its own action parameter, so one handler method serves all
            // six buttons.
            btn.Click += delegate { SetResult(action); };
            this.pnlButtons.Controls.Add(btn);
        }

        private void SetResult(ResultActionEnum action)
        {
            Dialog.Hide();
            ResultAction = action;
        }

        /// <summary>
        /// Stops the whole replace: nothing more is replaced in this or any later file.
        /// </summary>
        private void Cancel()
        {
            if (frmMain.Instance != null) frmMain.Instance.CancelledSearch = true;
            SetResult(ResultActionEnum.SkipAll);
        }

        /// <summary>
        /// Shows the text around the match before and after the replace, the match marked in
        /// each, and waits for a button.
        /// </summary>
        public void ShowConfirmation()
        {
            ResultAction = ResultActionEnum.NotSet;
            if (Dialog == null) InitializeComponent();
            lblFile.Text = File;
            ShowText(rtbFrom, ReplaceFromText, FromStart, FromEnd);
            ShowText(rtbTo, ReplaceToText, ToStart, ToEnd);
            // Show does not block, so ShowConfirmation returns at once and the caller must wait
            // for ResultAction itself.
            if (!Dialog.Visible) Dialog.Show(frmMain.Instance);
            Dialog.Activate();
        }

        private static void ShowText(RichTextBox rtb, string text, int start, int end)
        {
            rtb.Text = text;
            // Clamps positions to the text. For example, with 10 characters, start 12 and end 15
            // become 10 and 10, an empty selection. End never drops below start, so the length is
            // never negative.
            start = Math.Max(0, Math.Min(start, rtb.TextLength));
            end = Math.Max(start, Math.Min(end, rtb.TextLength));
            rtb.Select(start, end - start);
            rtb.SelectionBackColor = Color.Yellow;
            // Leaves the yellow back colour in place and moves the caret to the match start with
            // no selection.
            rtb.Select(start, 0);
        }
    }
}
