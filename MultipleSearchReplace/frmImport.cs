/*
 * Loads find/replace pairs from a delimited text file into frmMain.Instance.dtPairs, the pair
 * table shared with the main form. frmImport_Load fills the delimiter and qualifier lists. The
 * index switches in GetSelectedDelimiter, GetSelectedTextQualifier and ImportFromFile depend on
 * that item order. btnOK_Click checks the file path and the three column numbers, then calls
 * ImportCSV, which reads the file with the LumenWorks CsvReader and appends one row per record.
 * ImportFromFile with SplitLine is a separate line-by-line reader that splits with a regular
 * expression and strips and unescapes qualifiers itself.
 */
namespace MultipleSearchReplace
{
    using LumenWorks.Framework.IO.Csv;
    using MultipleSearchReplace.Properties;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class frmImport : CustomForm
    {
        private Label label1;
        /// <summary>
        /// Items come from frmImport_Load. Index 5 is "Other", which shows txtDelimiterOther and
        /// takes its delimiter from that box.
        /// </summary>
        private ComboBox cmbDelimiter;
        private Label label2;
        private ComboBox cmbTextQualifier;
        /// <summary>
        /// Only ImportFromFile reads this. Index 0 unescapes a doubled qualifier; any other index
        /// unescapes a backslash before the qualifier.
        /// </summary>
        private ComboBox cmbEscapeQualifier;
        private Label label3;
        private Label label6;
        private TextBox txtFilePath;
        private Button btnBrowseFile;
        private Button btnOK;
        private Button btnCancel;
        private TextBox txtDelimiterOther;
        private OpenFileDialog openFileDialog1;
        private Label label4;
        private Label label5;
        /// <summary>
        /// Column numbers in these three boxes are 1-based: 1 means the first field of a record.
        /// </summary>
        private TextBox txtFindColumn;
        private TextBox txtReplaceColumn;
        private TextBox txtReplaceAction;
        private Label label7;
        private Label lblReplaceAction;
        /// <summary>
        /// Only its first character is used, as the CsvReader escape character. frmImport_Load sets
        /// it to a backslash.
        /// </summary>
        private TextBox txtEscapeQualifier;
        private IContainer components = null;

        public frmImport()
        {
            this.InitializeComponent();
        }

        private void btnBrowseFile_Click(object sender, EventArgs e)
        {
            // Only a confirmed choice changes the path box, so cancelling the dialog keeps any
            // path already typed.
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txtFilePath.Text = this.openFileDialog1.FileName;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog hides it and returns Cancel to
            // the caller.
            base.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty or whitespace path is rejected before File.Exists is asked, with the same
            // message for both cases.
            if ((this.txtFilePath.Text.Trim() == string.Empty) || !File.Exists(this.txtFilePath.Text))
            {
                Module.ShowMessage("Please specify a valid Import CSV File !");
            }
            else
            {
                try
                {
                    // These checks only prove the text parses as an int. A column of 0, a negative
                    // column, or one past the record's fields still passes here and fails inside
                    // ImportCSV. The action column must parse too, although its value is optional
                    // in the file.
                    int.Parse(this.txtFindColumn.Text);
                }
                catch
                {
                    Module.ShowMessage("Please specify a valid Find Column Number !");
                    return;
                }
                try
                {
                    int.Parse(this.txtReplaceColumn.Text);
                }
                catch
                {
                    Module.ShowMessage("Please specify a valid Replace Column Number !");
                    return;
                }
                try
                {
                    int.Parse(this.txtReplaceAction.Text);
                }
                catch
                {
                    Module.ShowMessage("Please specify a valid Replace Action Column Number !");
                    return;
                }
                // ImportCSV lets exceptions pass out, so the tab switch, the mode checkboxes and
                // Close only run after a complete import. A failed import is shown, and the rows
                // it added are taken out again.
                int count = frmMain.Instance.dtPairs.Rows.Count;
                try
                {
                    this.ImportCSV(this.txtFilePath.Text);
                }
                catch (Exception ex)
                {
                    // RemoveAt(count) always removes the first row added by this import, because
                    // the later rows shift down. With 5 rows before and 3 added, index 5 is
                    // removed three times, leaving 5.
                    while (frmMain.Instance.dtPairs.Rows.Count > count)
                    {
                        frmMain.Instance.dtPairs.Rows.RemoveAt(count);
                    }
                    Module.ShowError("An error occured", ex);
                    return;
                }
                frmMain.Instance.tcFind.SelectedIndex = 1;
                frmMain.Instance.chkUsePairsFindReplace.Checked = true;
                frmMain.Instance.chkUseTextFindReplace.Checked = false;
                base.Close();
            }
        }

        private void cmbDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 5 is the sixth item, "Other", added last in frmImport_Load.
            if (this.cmbDelimiter.SelectedIndex == 5)
            {
                this.txtDelimiterOther.Visible = true;
            }
            else
            {
                this.txtDelimiterOther.Visible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private string GetSelectedTextQualifier()
        {
            // CsvReader takes a single quote character, so this maps the two qualifier items to
            // one-character strings. Any other index falls back to a double quote.
            switch (this.cmbTextQualifier.SelectedIndex)
            {
                case 0:
                    return "\"";

                case 1:
                    return "'";
            }
            return "\"";
        }

        private void ImportFromFile()
        {
            // The encoding and the byte-order-mark detection flag come from the search settings,
            // not from this dialog.
            Encoding searchDefaultEncoding = SettingsHelper.GetSearchDefaultEncoding();
            bool searchDefaultEncodingAutoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();
            string delimiter = "";
            switch (this.cmbDelimiter.SelectedIndex)
            {
                case 0:
                    delimiter = ",";
                    break;

                case 1:
                    delimiter = "\t";
                    break;

                case 2:
                    delimiter = ";";
                    break;

                case 3:
                    delimiter = ":";
                    break;

                case 4:
                    delimiter = " ";
                    break;

                case 5:
                    delimiter = this.txtDelimiterOther.Text;
                    break;
            }
            string qualifier = "";
            // Here index 0 gives no qualifier, so for that choice the stripping and unescaping
            // block below is skipped.
            switch (this.cmbTextQualifier.SelectedIndex)
            {
                case 0:
                    qualifier = "";
                    break;

                case 1:
                    qualifier = "\"";
                    break;

                case 2:
                    qualifier = "'";
                    break;
            }
            string input = "";
            using (StreamReader reader = new StreamReader(this.txtFilePath.Text, searchDefaultEncoding, searchDefaultEncodingAutoDetect))
            {
                while ((input = reader.ReadLine()) != null)
                {
                    // Lines whose first non-blank character is '#' are comment lines and add no
                    // row.
                    if (input.Trim().StartsWith("#"))
                    {
                        continue;
                    }
                    string[] fields = SplitLine(input, delimiter, qualifier);
                    // The column boxes are parsed again for each line. A line with fewer fields
                    // than a column number throws IndexOutOfRangeException below.
                    int findColumn = int.Parse(this.txtFindColumn.Text);
                    int replaceColumn = int.Parse(this.txtReplaceColumn.Text);
                    string findText = fields[findColumn - 1];
                    string replaceText = fields[replaceColumn - 1];
                    if (qualifier != "")
                    {
                        // The length test keeps a one-character field from being treated as both
                        // the opening and the closing qualifier. Example: "abc" in double quotes
                        // loses the leading quote, then the trailing one, leaving abc.
                        if (findText.Length >= 2)
                        {
                            if (findText.Substring(0, 1) == qualifier)
                            {
                                findText = findText.Substring(1);
                            }
                            if (findText.Substring(findText.Length - 1, 1) == qualifier)
                            {
                                findText = findText.Substring(0, findText.Length - 1);
                            }
                        }
                        if (replaceText.Length >= 2)
                        {
                            if (replaceText.Substring(0, 1) == qualifier)
                            {
                                replaceText = replaceText.Substring(1);
                            }
                            if (replaceText.Substring(replaceText.Length - 1, 1) == qualifier)
                            {
                                replaceText = replaceText.Substring(0, replaceText.Length - 1);
                            }
                        }
                        // Example with a double quote: say ""hi"" becomes say "hi" at index 0,
                        // while say \"hi\" becomes say "hi" at any other index.
                        if (this.cmbEscapeQualifier.SelectedIndex == 0)
                        {
                            findText = findText.Replace(qualifier + qualifier, qualifier);
                            replaceText = replaceText.Replace(qualifier + qualifier, qualifier);
                        }
                        else
                        {
                            findText = findText.Replace(@"\" + qualifier, qualifier);
                            replaceText = replaceText.Replace(@"\" + qualifier, qualifier);
                        }
                    }
                    DataRow row = frmMain.Instance.dtPairs.NewRow();
                    row["find"] = findText;
                    row["replace"] = replaceText;
                    // This reader has no action column, so every row gets
                    // SearchRelated.ReplaceReplace.
                    row["change"] = SearchRelated.ReplaceReplace;
                    frmMain.Instance.dtPairs.Rows.Add(row);
                }
            }
            Module.ShowMessage("Operation completed successfully !");
            // Setting DialogResult to OK closes the dialog when it is shown modally.
            base.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmImport));
            this.label1 = new Label();
            this.cmbDelimiter = new ComboBox();
            this.label2 = new Label();
            this.cmbTextQualifier = new ComboBox();
            this.cmbEscapeQualifier = new ComboBox();
            this.label3 = new Label();
            this.label6 = new Label();
            this.txtFilePath = new TextBox();
            this.btnBrowseFile = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.txtDelimiterOther = new TextBox();
            this.openFileDialog1 = new OpenFileDialog();
            this.label4 = new Label();
            this.label5 = new Label();
            this.txtFindColumn = new TextBox();
            this.txtReplaceColumn = new TextBox();
            this.txtReplaceAction = new TextBox();
            this.label7 = new Label();
            this.lblReplaceAction = new Label();
            this.txtEscapeQualifier = new TextBox();
            base.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.DarkBlue;
            this.label1.Name = "label1";
            this.cmbDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDelimiter, "cmbDelimiter");
            this.cmbDelimiter.FormattingEnabled = true;
            this.cmbDelimiter.Name = "cmbDelimiter";
            this.cmbDelimiter.SelectedIndexChanged += new EventHandler(this.cmbDelimiter_SelectedIndexChanged);
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = Color.Transparent;
            this.label2.ForeColor = Color.DarkBlue;
            this.label2.Name = "label2";
            this.cmbTextQualifier.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTextQualifier, "cmbTextQualifier");
            this.cmbTextQualifier.FormattingEnabled = true;
            this.cmbTextQualifier.Name = "cmbTextQualifier";
            this.cmbEscapeQualifier.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbEscapeQualifier, "cmbEscapeQualifier");
            this.cmbEscapeQualifier.FormattingEnabled = true;
            this.cmbEscapeQualifier.Name = "cmbEscapeQualifier";
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = Color.Transparent;
            this.label3.ForeColor = Color.DarkBlue;
            this.label3.Name = "label3";
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = Color.Transparent;
            this.label6.ForeColor = Color.DarkBlue;
            this.label6.Name = "label6";
            resources.ApplyResources(this.txtFilePath, "txtFilePath");
            this.txtFilePath.Name = "txtFilePath";
            resources.ApplyResources(this.btnBrowseFile, "btnBrowseFile");
            this.btnBrowseFile.Name = "btnBrowseFile";
            this.btnBrowseFile.UseVisualStyleBackColor = true;
            this.btnBrowseFile.Click += new EventHandler(this.btnBrowseFile_Click);
            this.btnOK.Image = Resources.check;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = Resources.exit;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            resources.ApplyResources(this.txtDelimiterOther, "txtDelimiterOther");
            this.txtDelimiterOther.Name = "txtDelimiterOther";
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = Color.Transparent;
            this.label4.ForeColor = Color.DarkBlue;
            this.label4.Name = "label4";
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = Color.Transparent;
            this.label5.ForeColor = Color.DarkBlue;
            this.label5.Name = "label5";
            resources.ApplyResources(this.txtFindColumn, "txtFindColumn");
            this.txtFindColumn.Name = "txtFindColumn";
            resources.ApplyResources(this.txtReplaceColumn, "txtReplaceColumn");
            this.txtReplaceColumn.Name = "txtReplaceColumn";
            resources.ApplyResources(this.txtReplaceAction, "txtReplaceAction");
            this.txtReplaceAction.Name = "txtReplaceAction";
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = Color.Transparent;
            this.label7.ForeColor = Color.DarkBlue;
            this.label7.Name = "label7";
            resources.ApplyResources(this.lblReplaceAction, "lblReplaceAction");
            this.lblReplaceAction.BackColor = Color.Transparent;
            this.lblReplaceAction.BorderStyle = BorderStyle.FixedSingle;
            this.lblReplaceAction.Name = "lblReplaceAction";
            resources.ApplyResources(this.txtEscapeQualifier, "txtEscapeQualifier");
            this.txtEscapeQualifier.Name = "txtEscapeQualifier";
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this.txtEscapeQualifier);
            base.Controls.Add(this.lblReplaceAction);
            base.Controls.Add(this.txtReplaceAction);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.txtReplaceColumn);
            base.Controls.Add(this.txtFindColumn);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.txtDelimiterOther);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.txtFilePath);
            base.Controls.Add(this.btnBrowseFile);
            base.Controls.Add(this.cmbEscapeQualifier);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.cmbTextQualifier);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.cmbDelimiter);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmImport";
            base.Load += new EventHandler(this.frmImport_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Appends one row to frmMain.Instance.dtPairs per record of the file. Column numbers are
        /// 1-based, so column 1 is csvReader[0]. The file has no header row, '#' marks a comment
        /// line, and every value is trimmed. Failures surface as exceptions, and rows added before
        /// a failure stay in the table.
        /// </summary>
        public bool ImportCSV(string filepath)
        {
            int findColumn = int.Parse(this.txtFindColumn.Text);
            int replaceColumn = int.Parse(this.txtReplaceColumn.Text);
            int actionColumn = int.Parse(this.txtReplaceAction.Text);
            string currentDirectory = Environment.CurrentDirectory;
            try
            {
                base.Enabled = false;
                base.Cursor = Cursors.WaitCursor;
                // Path.GetFullPath resolves the path against the old current directory before it
                // is changed. The finally block restores the saved directory even when reading
                // fails.
                Environment.CurrentDirectory = Path.GetDirectoryName(Path.GetFullPath(filepath));
                // CsvReader is given no header row, the selected delimiter, the first qualifier
                // character as quote, the first character of txtEscapeQualifier as escape, '#' as
                // comment marker and trimming of all values. An empty escape box or empty "Other"
                // delimiter box makes the [0] indexing throw IndexOutOfRangeException, which
                // btnOK_Click reports.
                using (StreamReader textReader = new StreamReader(filepath))
                using (CsvReader csvReader = new CsvReader(textReader, false, this.GetSelectedDelimiter(), this.GetSelectedTextQualifier()[0], this.txtEscapeQualifier.Text[0], '#', LumenWorks.Framework.IO.Csv.ValueTrimmingOptions.All))
                {
                    int fieldCount = csvReader.FieldCount;
                    string[] fieldHeaders = csvReader.GetFieldHeaders();
                    while (csvReader.ReadNextRecord())
                    {
                        // A find or replace column outside the record throws and ends the whole
                        // import, unlike the action column below.
                        string findText = csvReader[findColumn - 1];
                        string replaceText = csvReader[replaceColumn - 1];
                        // The action column is optional per record. If reading it throws, for
                        // example column 3 on the record foo,bar, the default "1" stays and the
                        // row gets change 1.
                        string actionText = "1";
                        try
                        {
                            actionText = csvReader[actionColumn - 1];
                        }
                        catch
                        {
                        }
                        DataRow row = frmMain.Instance.dtPairs.NewRow();
                        row["find"] = findText;
                        row["replace"] = replaceText;
                        // A present but non-numeric action value, including an empty cell after
                        // trimming, makes int.Parse throw FormatException and ends the import.
                        row["change"] = int.Parse(actionText);
                        frmMain.Instance.dtPairs.Rows.Add(row);
                    }
                }
            }
            finally
            {
                // Runs on success and on failure, so the form is never left disabled with the wait
                // cursor.
                base.Cursor = null;
                base.Enabled = true;
                Environment.CurrentDirectory = currentDirectory;
            }
            return true;
        }

        private void frmImport_Load(object sender, EventArgs e)
        {
            // Each translated line is appended with a newline, building the multi-line help text
            // that lists the action numbers 1 to 6.
            this.lblReplaceAction.Text = TranslateHelper.Translate("Replace Action Column value is Optional. Default value is 1 for Replace") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("Enter as a Replace Action Colmun Value :") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("1 for Replace") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("2 for Insert Before") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("3 for Insert After") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("4 for Delete") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("5 for Delete Line") + "\n";
            this.lblReplaceAction.Text = this.lblReplaceAction.Text + TranslateHelper.Translate("6 for Clear");
            // This order must match the switches in GetSelectedDelimiter and ImportFromFile and
            // the index 5 check in cmbDelimiter_SelectedIndexChanged.
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Comma (,)"));
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Tab (     )"));
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Semicolon (;)"));
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Colon (:)"));
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Space ( )"));
            this.cmbDelimiter.Items.Add(TranslateHelper.Translate("Other"));
            // Selecting index 0 raises SelectedIndexChanged, which hides txtDelimiterOther.
            this.cmbDelimiter.SelectedIndex = 0;
            // Two items only, matching indexes 0 and 1 in GetSelectedTextQualifier.
            this.cmbTextQualifier.Items.Add(TranslateHelper.Translate("Double Quotes"));
            this.cmbTextQualifier.Items.Add(TranslateHelper.Translate("Single Quote"));
            this.cmbTextQualifier.SelectedIndex = 0;
            this.txtEscapeQualifier.Text = @"\";
        }

        private char GetSelectedDelimiter()
        {
            switch (this.cmbDelimiter.SelectedIndex)
            {
                case 0:
                    return ',';

                case 1:
                    return '\t';

                case 2:
                    return ';';

                case 3:
                    return ':';

                case 4:
                    return ' ';

                case 5:
                    // Only the first character of the box is used, so a longer entry is cut to one
                    // character. An empty box throws IndexOutOfRangeException.
                    return this.txtDelimiterOther.Text[0];
            }
            return ',';
        }

        public static string[] SplitLine(string line, string delimiter, string qualifier)
        {
            // Each match is one field plus its trailing delimiter or end of line. The first
            // alternative takes a qualified field lazily up to the next qualifier, and the second
            // takes characters up to the next delimiter. The delimiter and qualifier are placed
            // into the pattern as written, so a character with a regex meaning acts as regex
            // syntax, not as a literal.
            string pattern = "(?<group1>" + qualifier + "[\\s\\S]*?" + qualifier + ")(?:" + delimiter + "|$)|(?<group2>[^" + delimiter + "]*?)(?:" + delimiter + "|$)";
            MatchCollection matches = new Regex(pattern).Matches(line);
            if (matches.Count == 0)
            {
                return new string[] { line };
            }
            int count = matches.Count;
            // The trailing empty match at the end of the line is dropped when the previous match
            // does not start one character earlier. Example with a comma: "ab,cd" gives matches at
            // indexes 0, 3 and 5. Index 5 equals the length and 3 is not 4, so two fields, ab and
            // cd, are returned.
            if (((matches.Count > 1) && (matches[matches.Count - 1].Index == line.Length)) && (matches[matches.Count - 2].Index != (matches[matches.Count - 1].Index - 1)))
            {
                count = matches.Count - 1;
            }
            string[] fields = new string[count];
            for (int i = 0; i < count; i++)
            {
                fields[i] = "";
                // A qualified field keeps its qualifier characters here. ImportFromFile strips
                // them afterwards. A match with both groups empty yields an empty field.
                if (matches[i].Groups["group1"].Value != "")
                {
                    fields[i] = matches[i].Groups["group1"].Value;
                }
                else if (matches[i].Groups["group2"].Value != "")
                {
                    fields[i] = matches[i].Groups["group2"].Value;
                }
            }
            return fields;
        }
    }
}
