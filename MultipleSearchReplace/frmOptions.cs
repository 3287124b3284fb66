/*
 * Shows an options dialog that fills its controls from saved settings, lets the user switch
 * between five panels through a list, and writes the values back when OK is pressed. On load every
 * panel is moved onto the view panel's bounds, and the list's selected index decides which one is
 * visible. Values are read from and written to SettingsHelper and Properties.Settings.Default. OK
 * checks the backup extension and the custom encoding choice, assigns the settings, saves them and
 * closes with DialogResult.OK. The two encoding check boxes act as a pair: checking one unchecks
 * the other and enables or disables the grid.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    public partial class frmOptions : CustomForm
    {
        public frmOptions()
        {
             InitializeComponent();
        }

        /// <summary>
        /// Paints a diagonal gradient from white at the top-left corner to grey at the bottom-right
        /// corner across the form's full size. If any step throws, it falls back to the base
        /// background painting. ResizeRedraw makes a resize repaint the whole form, so the gradient
        /// is redrawn for the new size and not only over the newly exposed strip.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                SetStyle(ControlStyles.ResizeRedraw, true);
                Graphics graphics = e.Graphics;

                int width = this.Width;
                int height = this.Height;

                System.Drawing.Drawing2D.LinearGradientBrush lgBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(width, height), Color.White, Color.FromArgb(190, 190, 190));
                lgBrush.GammaCorrection = true;
                graphics.FillRectangle(lgBrush, 0, 0, width, height);
                lgBrush.Dispose();
            }
            catch (Exception)
            {
              base.OnPaintBackground(e);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // A form shown with ShowDialog closes when DialogResult is set, and the caller gets
            // Cancel with no setting written.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty backup extension is rejected and the dialog stays open. Text made only of
            // spaces passes this check.
            if (txtBackupExtension.Text == "")
            {
                Module.ShowMessage("Please insert a valid Extension for the Backup Files");
                return;
            }

            // The custom choice needs a selected row, because the code page is read from the first
            // selected row further down.
            if (chkEncCustom.Checked && dgEncoding.SelectedRows.Count == 0)
            {
                Module.ShowMessage("Please select an encoding !");
                return;
            }

            SettingsHelper.NumberOfContextLines = (int)this.nudContextLines.Value;
            SettingsHelper.KeepBackupFiles = chkBackup.Checked;
            SettingsHelper.BackupFilesExtension = txtBackupExtension.Text;
            SettingsHelper.EditApplication = txtEditApplication.Text;
            SettingsHelper.EditApplicationParameters = txtEditParameters.Text;
            SettingsHelper.DoNotSearchBackupFiles = chkBackupDoNotSearch.Checked;
            // The radio buttons map to 0 for Windows, 1 for Unix and 2 for Mac. If none is
            // checked, the stored value keeps its old number.
            if (rdNewLineWindows.Checked) SettingsHelper.NewLineCharacterInt = 0;
            if (rdNewLineUnix.Checked) SettingsHelper.NewLineCharacterInt = 1;
            if (rdNewLineMac.Checked) SettingsHelper.NewLineCharacterInt = 2;
            SettingsHelper.ReplaceEscapeSequences = chkReplaceEscapedSequences.Checked;

            SettingsHelper.DefaultEncodingAutoDetect = chkEncAutodetect.Checked;

            // These options go straight to Properties.Settings.Default and are persisted by the
            // Save call below.
            Properties.Settings.Default.ShowLineNumbers = chkShowLineNumbers.Checked;
            Properties.Settings.Default.IncludeFilenameForCopySave = chkIncludeFilenameForCopySave.Checked;
            
            // The default choice is stored as the text "System's Default", the same text
            // AddEncodings compares against when restoring. Otherwise the code page is stored as
            // text, e.g. UTF-8's 65001 becomes "65001".
            if (chkEncDefault.Checked)
            {
              SettingsHelper.DefaultEncodingCodePage = "System's Default";
            }
            else
            {
              // If the cell cannot be read as an Int32, the method returns before Save with the
              // earlier settings already assigned, and the dialog stays open.
              try
              {
                SettingsHelper.DefaultEncodingCodePage = ((Int32)dgEncoding.SelectedRows[0].Cells["codepage"].Value).ToString();
              }
              catch (Exception)
              {
                Module.ShowMessage(("Error. Could not select encoding !"));
                return;
              }
            }

            Properties.Settings.Default.OfficePDF = chkPDF.Checked;
            Properties.Settings.Default.OfficeExcel = chkExcel.Checked;
            Properties.Settings.Default.OfficePowerpoint = chkPowerpoint.Checked;
            Properties.Settings.Default.OfficeRTF = chkRTF.Checked;
            Properties.Settings.Default.OfficeWord = chkWord.Checked;

            Properties.Settings.Default.ArchiveRAR = chkRAR.Checked;
            Properties.Settings.Default.ArchiveZIP = chkZIP.Checked;
            Properties.Settings.Default.ArchiveGZIP = chkGzip.Checked;
            Properties.Settings.Default.ArchiveTAR = chkTAR.Checked;
            Properties.Settings.Default.ArchiveBZIP2 = chkBZIP2.Checked;

            Properties.Settings.Default.ShowReplaceConfirmation = chkShowReplaceConfirmation.Checked;
            // While the main window is open its Tools menu item holds this setting: a replace
            // and the closing of the window copy the item into the setting, so it takes the
            // new value too.
            if (frmMain.Instance != null)
            {
                frmMain.Instance.showReplaceConfirmationWindowToolStripMenuItem.Checked = chkShowReplaceConfirmation.Checked;
            }

            // Runs only after every check above has passed.
            Properties.Settings.Default.Save(); 

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Fills the grid with six common encodings first, then every system encoding whose code
        /// page is not listed yet. It then restores the saved choice.
        /// </summary>
        private void AddEncodings() {
            DataTable dt = new DataTable("encodings");
            dt.Columns.Add("encoding_name");
            // The code page column is typed int, so the duplicate check below and the cast in
            // btnOK_Click can unbox its values as int.
            dt.Columns.Add("codepage",typeof(int));
            DataRow dr = dt.NewRow();
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.Unicode.EncodingName;
            dr["codepage"] = Encoding.Unicode.CodePage;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.UTF8.EncodingName;
            dr["codepage"] = Encoding.UTF8.CodePage;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.ASCII.EncodingName;
            dr["codepage"] = Encoding.ASCII.CodePage;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.UTF32.EncodingName;
            dr["codepage"] = Encoding.UTF32.CodePage;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.UTF7.EncodingName;
            dr["codepage"] = Encoding.UTF7.CodePage;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["encoding_name"] = Encoding.BigEndianUnicode.EncodingName;
            dr["codepage"] = Encoding.BigEndianUnicode.CodePage;
            dt.Rows.Add(dr);

            // Each encoding the system reports is checked against the code pages of all rows
            // already in the table. A match is skipped, so 65001 appears only once, under UTF8's
            // EncodingName rather than a second time under its short Name.
            EncodingInfo[] eis = Encoding.GetEncodings();
            for (int i = 0; i <= eis.GetUpperBound(0); i++)
            {
                Boolean found = false;
                foreach (DataRow r in dt.Rows)
                {
                    if ((int)r["codepage"] == eis[i].CodePage)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    dr = dt.NewRow();
                    dr["encoding_name"] = eis[i].Name;
                    dr["codepage"] = eis[i].CodePage;
                    dt.Rows.Add(dr);
                }
            }
            // The grid columns' DataPropertyName values match the table's column names, so binding
            // fills those columns.
            dgEncoding.DataSource = dt;

            if (SettingsHelper.DefaultEncodingAutoDetect)
            {
              chkEncAutodetect.Checked = true;
            }

            if (SettingsHelper.DefaultEncodingCodePage == "System's Default")
            {
              chkEncDefault.Checked = true;
            }
            else
            {
              // Checking this box runs its handler, which enables the grid and refreshes the
              // label. The loop then compares the cell value as text with the stored text: 65001
              // becomes "65001" and matches "65001". If no row matches, the selection stays as the
              // binding left it.
              chkEncCustom.Checked = true;
              for (int i = 0; i < dgEncoding.Rows.Count; i++)
              {
                if (dgEncoding.Rows[i].Cells["codepage"].Value.ToString() == SettingsHelper.DefaultEncodingCodePage)
                {
                  dgEncoding.Rows[i].Selected = true;
                  break;
                }
              }
            }
        }

        /// <summary>
        /// Hides and stacks the panels and shows the first one. It then fills the controls from the
        /// settings, adds the encodings and centres the form on its parent.
        /// </summary>
        private void frmOptions_Load(object sender, EventArgs e)
        {
            // The order of these items must match the indexes in lstOptions_SelectedIndexChanged:
            // 0 Main, 1 encoding, 2 view, 3 external edit, 4 new line.
            lstOptions.Items.Add(TranslateHelper.Translate("Main"));
            lstOptions.Items.Add(TranslateHelper.Translate("Default Encoding"));
            lstOptions.Items.Add(TranslateHelper.Translate("View"));
            lstOptions.Items.Add(TranslateHelper.Translate("External Edit"));
            lstOptions.Items.Add(TranslateHelper.Translate("New Line Character"));

            HideGroupBoxes();
            // The view panel first takes the list's height. Every other panel then takes its
            // bounds, so all five occupy one spot and only visibility decides which one shows.
            grpView.Height = lstOptions.Height;
            grpMain.Bounds = grpView.Bounds;
            grpEditApp.Bounds = grpView.Bounds;
            grpNewLine.Bounds = grpView.Bounds;
            grpEncoding.Bounds = grpView.Bounds;
            lstOptions.SelectedIndex = 0;

            // Calling the handler directly makes sure grpMain is visible whether or not the
            // assignment above raised the event.
            lstOptions_SelectedIndexChanged(null, null);

            // NumericUpDown throws ArgumentOutOfRangeException if the stored number lies outside
            // its Minimum to Maximum range.
            this.nudContextLines.Value = SettingsHelper.NumberOfContextLines;
            chkBackup.Checked = SettingsHelper.KeepBackupFiles;
            txtBackupExtension.Text = SettingsHelper.BackupFilesExtension;
            txtEditApplication.Text = SettingsHelper.EditApplication;
            txtEditParameters.Text = SettingsHelper.EditApplicationParameters;
            chkBackupDoNotSearch.Checked = SettingsHelper.DoNotSearchBackupFiles;
            // A stored value other than 0, 1 or 2 leaves the radio buttons in their designer
            // state.
            if (SettingsHelper.NewLineCharacterInt == 0) rdNewLineWindows.Checked = true;
            if (SettingsHelper.NewLineCharacterInt == 1) rdNewLineUnix.Checked = true;
            if (SettingsHelper.NewLineCharacterInt == 2) rdNewLineMac.Checked = true;
            chkReplaceEscapedSequences.Checked = SettingsHelper.ReplaceEscapeSequences;

            // Encodings
            AddEncodings();

            // View Options
            chkShowLineNumbers.Checked = Properties.Settings.Default.ShowLineNumbers;
            chkIncludeFilenameForCopySave.Checked = Properties.Settings.Default.IncludeFilenameForCopySave;
            CenterToParent();

            // Others
            chkPDF.Checked = Properties.Settings.Default.OfficePDF;
            chkExcel.Checked = Properties.Settings.Default.OfficeExcel;
            chkPowerpoint.Checked = Properties.Settings.Default.OfficePowerpoint;
            chkRTF.Checked = Properties.Settings.Default.OfficeRTF;
            chkWord.Checked = Properties.Settings.Default.OfficeWord;

            // The main window's menu item may have been changed since the setting was last saved.
            chkShowReplaceConfirmation.Checked = frmMain.Instance != null ? frmMain.Instance.showReplaceConfirmationWindowToolStripMenuItem.Checked : Properties.Settings.Default.ShowReplaceConfirmation;

            chkRAR.Checked = Properties.Settings.Default.ArchiveRAR;
            chkZIP.Checked = Properties.Settings.Default.ArchiveZIP;
            chkGzip.Checked = Properties.Settings.Default.ArchiveGZIP;
            chkTAR.Checked = Properties.Settings.Default.ArchiveTAR;
            chkBZIP2.Checked = Properties.Settings.Default.ArchiveBZIP2;
        }

        private void HideGroupBoxes()
        {
            // Callers show at most one panel after this.
            grpView.Visible = false;
            grpMain.Visible = false;
            grpEditApp.Visible = false;
            grpNewLine.Visible = false;
            grpEncoding.Visible = false;
        }

        private void lstOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index outside 0 to 4, such as -1 when nothing is selected, leaves every panel
            // hidden.
            HideGroupBoxes();

            if (lstOptions.SelectedIndex == 0) grpMain.Visible = true;
            if (lstOptions.SelectedIndex == 1) grpEncoding.Visible = true;
            if (lstOptions.SelectedIndex == 2) grpView.Visible = true;
            if (lstOptions.SelectedIndex == 3) grpEditApp.Visible = true;
            if (lstOptions.SelectedIndex == 4) grpNewLine.Visible = true;
        }

        private void btnBrowseEdit_Click(object sender, EventArgs e)
        {
            // Clearing FileName first means a cancelled dialog leaves it empty, so the text box
            // keeps its current value.
            this.openFileDialog1.FileName = "";
            this.openFileDialog1.ShowDialog();
            if (this.openFileDialog1.FileName != "")
            {
                this.txtEditApplication.Text = this.openFileDialog1.FileName;
            }
        }

        private void chkEncDefault_CheckedChanged(object sender, EventArgs e)
        {
            // Only a change to checked acts here. Unchecking this box by itself leaves the other
            // box and the grid as they are.
            if (this.chkEncDefault.Checked)
            {
                this.chkEncCustom.Checked = false;
                this.dgEncoding.Enabled = false;
                this.lblSelectedDefaultEncoding.Text = TranslateHelper.Translate("System's Default");
                // The tracking fields hold "0" for the system default, while the label shows the
                // translated text.
                SelectedDefaultEncodingCodepage = "0";
                SelectedDefaultEncodingName = TranslateHelper.Translate("System's Default");
            }
        }

        private void chkEncCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkEncCustom.Checked)
            {
                this.chkEncDefault.Checked = false;
                this.dgEncoding.Enabled = true;
                // Updates the label and tracking fields from the grid's current row at once,
                // without waiting for the user to move the selection.
                dgEncoding_CurrentCellChanged(null, null);
            }
        }

        private void dgEncoding_CurrentCellChanged(object sender, EventArgs e)
        {
            // The label and the fields follow the current row. A null current cell, as in an empty
            // grid, clears all three.
            if (dgEncoding.CurrentCell != null)
            {
              this.lblSelectedDefaultEncoding.Text = dgEncoding.CurrentRow.Cells["encoding_name"].Value.ToString();
              SelectedDefaultEncodingCodepage = dgEncoding.CurrentRow.Cells["codepage"].Value.ToString();
              SelectedDefaultEncodingName = dgEncoding.CurrentRow.Cells["encoding_name"].Value.ToString();
            }
            else
            {
              this.lblSelectedDefaultEncoding.Text = "";
              SelectedDefaultEncodingName = "";
              SelectedDefaultEncodingCodepage = "";
            }
        }
        /// <summary>
        /// Hold the name and code page of the encoding last shown in the label. They are set by the
        /// check box and grid handlers.
        /// </summary>
        private string SelectedDefaultEncodingName = "";
        private string SelectedDefaultEncodingCodepage = "";
    }
}
