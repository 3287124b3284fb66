/*
 * Runs the main window of a search and replace tool over many files. It builds the option, bound,
 * term and file pattern controls in code, reads them into a SearchCriteria, runs the search on a
 * BackgroundWorker and lists the result files and their matches on two result tabs. A find click
 * stores the shown pair in SearchProject.Instance, reads the form, runs
 * CommandLineHelper.SearchFiles off the UI thread and, on completion, hands the results to the
 * project and redraws both tabs. Helpers and the project share state with the form through the
 * static Instance and public fields such as SearchItemIndex, SearchCriteria and the parallel term
 * lists. Executing a project chains search, replace and next pair through the completion handler,
 * and unsaved changes are found by comparing the project's detail text with a snapshot.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// The main window: the search terms and options of the current search and replace pair, the
    /// project of pairs, and the results of the last search.
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// The last constructed main window, set as the constructor's first step.
        /// </summary>
        public static frmMain Instance = null;

        /// <summary>
        /// Index of NEAR in every search term operation combo.
        /// </summary>
        public const int CMB_INDEX_NEAR_FIND_OPERATION = 4;

        /// <summary>
        /// Index of the shown pair in SearchProject.Instance.SearchItems; ShowPair and the pair
        /// buttons move it, and GetSearchCriteria copies results and exclusions from the project
        /// only while it is below the item count.
        /// </summary>
        public int SearchItemIndex = 0;
        /// <summary>
        /// Set by the cancel button and cleared when each find starts; after completion it stops
        /// the switch to the results tab and ends a project run.
        /// </summary>
        public bool CancelledSearch = false;
        public int ReplaceListIndex = 0;
        public string[] ReplaceListValues = null;
        /// <summary>
        /// The result file whose matches the match lists show, null after ClearResults; selecting
        /// the same file again is ignored by comparing against this reference.
        /// </summary>
        public SearchResultFile LastSearchResultFile = null;
        /// <summary>
        /// Index of the selected match in LastSearchResultFile.SearchResultMatches, -1 when none;
        /// it is what EditorHelper.PrepareTextbox gets.
        /// </summary>
        public int LastSearchResultMatchIndex = -1;
        /// <summary>
        /// The search term row whose text box was entered last; -1 before any.
        /// </summary>
        public int selFind = -1;
        /// <summary>
        /// The criteria of the search that runs or ran last.
        /// </summary>
        public SearchCriteria SearchCriteria = new SearchCriteria();
        /// <summary>
        /// Taken from a fresh SearchCriteria, so it has the same columns as the table of each new
        /// criteria; GetSearchCriteria copies its find, replace and change values row by row, and
        /// tsbFind_Click builds the pairs search from it.
        /// </summary>
        public DataTable dtPairs = new SearchCriteria().dtPairs;

        /// <summary>
        /// Parallel lists with one entry per term row at the same index: entry i of each list
        /// belongs to row i. btnFindAdd_Click appends to every one and btnClear_Click empties all
        /// of them together, so their counts stay equal.
        /// </summary>
        public ArrayList alFindTxt = new ArrayList();
        public ArrayList alFindOperation = new ArrayList();
        public ArrayList alFindNearValue = new ArrayList();
        public ArrayList alFindNearVal = new ArrayList();
        public ArrayList alFindNearType = new ArrayList();
        public ArrayList alFindNearValue2 = new ArrayList();
        public ArrayList alFindBetweenChk = new ArrayList();
        public ArrayList alFindBetweenFrom = new ArrayList();
        public ArrayList alFindBetweenTo = new ArrayList();
        /// <summary>
        /// Parallel lists for the file pattern rows: the operation combo and the pattern text combo
        /// at the same index make one pattern.
        /// </summary>
        public ArrayList alFilePatternsComboOperation = new ArrayList();
        public ArrayList alFilePatternsComboText = new ArrayList();

        /// <summary>
        /// Made in code by CreateOptionControls; each box of the first set has a "2" twin on the
        /// pairs tab kept equal by NewTwin, and GetSearchCriteria reads only the first of each
        /// twin.
        /// </summary>
        public CheckBox chkRegexp, chkRegExp2, chkWildcards, chkWildcards2, chkWholeWord, chkWholeWord2, chkIgnoreCase, chkIgnoreCase2;
        public CheckBox chkSingleLine, chkSingleLine2, chkDelimiter, chkDelimiter2, chkMicrosoftWord, chkMicrosoftWord2, chkArchives, chkArchives2;
        public CheckBox chkBinary, chkBinary2, chkFindOnly, chkFindOnly2, chkSearchInResults, chkSearchInResults2, chkFilenameSearch, chkFilenameSearch2;
        public CheckBox chkFilenameFile, chkFilenameDirectory, chkRetainTimestamp;
        /// <summary>
        /// Match filter bounds built by NewBounds: names ending in 1 are the first bound, those
        /// ending in 2 the second; combo index 0 leaves a bound unset and the text goes through
        /// ParseOrUnset.
        /// </summary>
        public ComboBox cmbMatchCount1, cmbMatchCount2, cmbLineNumber1, cmbLineNumber2, cmbMatchIndex1, cmbMatchIndex2, cmbMatchIndexAll1, cmbMatchIndexAll2;
        public ComboBox cmbCharIndex1, cmbCharIndex2, cmbFileCharIndex1, cmbFileCharIndex2, cmbPageNumber1, cmbPageNumber2;
        public TextBox txtMatchCount1, txtMatchCount2, txtLineNumber1, txtLineNumber2, txtMatchIndex1, txtMatchIndex2, txtMatchIndexAll1, txtMatchIndexAll2;
        public TextBox txtCharIndex1, txtCharIndex2, txtFileCharIndex1, txtFileCharIndex2, txtPageNumber1, txtPageNumber2;

        /// <summary>
        /// Made in the constructor; its SearchFiles runs on the bwSearch worker thread with the
        /// criteria held in SearchCriteria.
        /// </summary>
        private CommandLineHelper SearchHelper = null;
        /// <summary>
        /// Guard that stops a twin's change, once copied to the other box, from being copied
        /// straight back by that box's CheckedChanged handler.
        /// </summary>
        private bool SettingTwin = false;

        /// <summary>
        /// True when a replace takes its texts from the single replace box, not from the pairs.
        /// </summary>
        public bool NoFindReplacePairs
        {
            get
            {
                // The constructor's handlers set the use-text and use-pairs boxes opposite after
                // either changes, so this follows the text box.
                return !chkUsePairsFindReplace.Checked;
            }
        }

        /// <summary>
        /// The results of the current pair, in the order of the two result lists.
        /// </summary>
        public ArrayList alSearchResultFiles
        {
            get
            {
                // No copy is kept on the form; bwSearch_RunWorkerCompleted sets the project's
                // list, and ShowResults lists it in order, so result row i is item i here.
                return SearchProject.Instance.alSearchResultFiles;
            }
        }

        public frmMain()
        {
            Instance = this;
            InitializeComponent();
            // CreateOptionControls adds to tpFind, tpPairs and tpBounds and moves txtDelimiter, so
            // it needs the designer controls that InitializeComponent makes.
            CreateOptionControls();
            this.Text = Module.ApplicationTitle;

            // The helper also makes the project, with the one pair the window shows.
            SearchHelper = new CommandLineHelper();

            // The item order fixes the SelectedIndex values that
            // cmbActionType_SelectedIndexChanged and btnReplaceFile_Click compare with
            // SearchRelated's constants, and GetSearchCriteria stores that index as ReplaceAction.
            cmbActionType.Items.AddRange(new object[] { TranslateHelper.Translate("None"), TranslateHelper.Translate("Replace"), TranslateHelper.Translate("Insert Before"), TranslateHelper.Translate("Insert After"), TranslateHelper.Translate("Delete"), TranslateHelper.Translate("Delete Line"), TranslateHelper.Translate("Clear"), TranslateHelper.Translate("Replace with List File"), TranslateHelper.Translate("Replace Text Between"), TranslateHelper.Translate("Replace Match Group") });
            cmbActionType.SelectedIndex = SearchRelated.ReplaceReplace;
            cmbFileSizeMinimum.Items.AddRange(new object[] { "KB", "MB" });
            cmbFileSizeMaximum.Items.AddRange(new object[] { "KB", "MB" });
            cmbFileSizeMinimum.SelectedIndex = 0;
            cmbFileSizeMaximum.SelectedIndex = 0;
            cmbFileDate.Items.AddRange(new object[] { TranslateHelper.Translate("Date Modified"), TranslateHelper.Translate("Date Created"), TranslateHelper.Translate("Date Accessed"), TranslateHelper.Translate("Not Date Modified"), TranslateHelper.Translate("Not Date Created"), TranslateHelper.Translate("Not Date Accessed") });
            cmbFileDate.SelectedIndex = 0;
            cmbDateOlderType.Items.AddRange(new object[] { TranslateHelper.Translate("Minutes"), TranslateHelper.Translate("Hours"), TranslateHelper.Translate("Days"), TranslateHelper.Translate("Weeks"), TranslateHelper.Translate("Months"), TranslateHelper.Translate("Years") });
            cmbDateOlderType.SelectedIndex = 0;
            // The six attribute boxes start indeterminate; GetSearchCriteria passes their full
            // CheckState, so the criteria get three values rather than a plain true or false.
            foreach (CheckBox chk in new CheckBox[] { chkArchive, chkCompressed, chkEncrypted, chkHidden, chkReadOnly, chkSystem })
            {
                chk.ThreeState = true;
                chk.CheckState = CheckState.Indeterminate;
            }
            // Both menu options come from the saved settings here and are written back in the
            // FormClosing handler.
            showReplaceConfirmationWindowToolStripMenuItem.Checked = Properties.Settings.Default.ShowReplaceConfirmation;
            showMessageOnSucessToolStripMenuItem.Checked = Properties.Settings.Default.ShowMessageOnSucess;

            // The first term row and file pattern row are added by direct calls before the Click
            // handlers are attached below; the position label then reads the project the helper
            // made.
            btnFindAdd_Click(null, null);
            btnFilesPatternIncAdd_Click(null, null);
            SearchProject.Instance.UpdateSearchPositionLabel();

            btnFindAdd.Click += new EventHandler(btnFindAdd_Click);
            btnFilesPatternIncAdd.Click += new EventHandler(btnFilesPatternIncAdd_Click);
            btnIncludeAdd.Click += delegate { AddPath(lstIncludePaths, txtPath.Text); };
            btnExcludeAdd.Click += delegate { AddPath(lstExcludePaths, txtPath.Text); };
            btnIncludeBrowse.Click += delegate { BrowsePath(lstIncludePaths); };
            btnExcludeBrowse.Click += delegate { BrowsePath(lstExcludePaths); };
            btnIncludeRemove.Click += delegate { RemoveSelected(lstIncludePaths); };
            btnExcludeRemove.Click += delegate { RemoveSelected(lstExcludePaths); };
            cmbActionType.SelectedIndexChanged += new EventHandler(cmbActionType_SelectedIndexChanged);
            // The two boxes stay opposite: checking the text box sets pairs to false, whose
            // handler sets text to true, which it already is, so no further event fires and the
            // loop stops.
            chkUseTextFindReplace.CheckedChanged += delegate { chkUsePairsFindReplace.Checked = !chkUseTextFindReplace.Checked; };
            chkUsePairsFindReplace.CheckedChanged += delegate { chkUseTextFindReplace.Checked = !chkUsePairsFindReplace.Checked; };
            tcFind.SelectedIndexChanged += new EventHandler(tcFind_SelectedIndexChanged);
            tsbFind.Click += new EventHandler(tsbFind_Click);
            tsbCancel.Click += new EventHandler(tsbCancel_Click);
            bwSearch.DoWork += new DoWorkEventHandler(bwSearch_DoWork);
            bwSearch.ProgressChanged += new ProgressChangedEventHandler(bwSearch_ProgressChanged);
            bwSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwSearch_RunWorkerCompleted);
            // Both result tabs share one handler for the file lists and one for the match lists,
            // so a selection on either tab drives the same LastSearchResultFile and match index.
            lv0Results.SelectedIndexChanged += new EventHandler(lvResults_SelectedIndexChanged);
            lv1ResultsContext.SelectedIndexChanged += new EventHandler(lvResults_SelectedIndexChanged);
            lst0ResultDetails.SelectedIndexChanged += new EventHandler(lstResultDetails_SelectedIndexChanged);
            lst1ResultsContext.SelectedIndexChanged += new EventHandler(lstResultDetails_SelectedIndexChanged);
            sortAscendingToolStripMenuItem.Click += delegate { SortMatches(new SearchResultMatchComparerAscending()); };
            sortDescendingToolStripMenuItem.Click += delegate { SortMatches(new SearchResultMatchComparerDescending()); };
            // Matches are kept in file order for a replace; ordering them by value is for the
            // results of a find only search.
            cmsResultDetails.Opening += delegate { sortAscendingToolStripMenuItem.Enabled = sortDescendingToolStripMenuItem.Enabled = SearchCriteria.chkFindOnly; };
            excludeFileToolStripMenuItem.Click += new EventHandler(excludeFileToolStripMenuItem_Click);
            excludeMatchToolStripMenuItem.Click += new EventHandler(excludeMatchToolStripMenuItem_Click);
            btnExcludedRemove.Click += delegate { RemoveSelected(lstExcludedFiles); RemoveSelected(lstExcludedMatches); };
            exitToolStripMenuItem.Click += delegate { this.Close(); };
            tsbReplace.Click += delegate { ReplaceHelper.ReplaceAllForFile(); };
            tsbReplaceSelected.Click += delegate { ReplaceHelper.ReplaceSelected(); };
            btnReplaceFile.Click += new EventHandler(btnReplaceFile_Click);
            btnImport.Click += delegate { new frmImport().ShowDialog(this); };
            importPairsToolStripMenuItem.Click += delegate { new frmImport().ShowDialog(this); };
            undoToolStripMenuItem2.Click += new EventHandler(undoToolStripMenuItem2_Click);
            optionsToolStripMenuItem.Click += delegate { new frmOptions().ShowDialog(this); };
            externalEditToolStripMenuItem.Click += new EventHandler(externalEditToolStripMenuItem_Click);
            newProjectToolStripMenuItem.Click += new EventHandler(newProjectToolStripMenuItem_Click);
            openProjectToolStripMenuItem.Click += new EventHandler(openProjectToolStripMenuItem_Click);
            saveProjectToolStripMenuItem.Click += new EventHandler(saveProjectToolStripMenuItem_Click);
            saveProjectAsToolStripMenuItem.Click += new EventHandler(saveProjectAsToolStripMenuItem_Click);
            recentProjectsToolStripMenuItem.DropDownOpening += new EventHandler(recentProjectsToolStripMenuItem_DropDownOpening);
            tsbAddPair.Click += new EventHandler(tsbAddPair_Click);
            tsbRemovePair.Click += new EventHandler(tsbRemovePair_Click);
            tsbPreviousPair.Click += delegate { ShowPair(SearchItemIndex - 1); };
            tsbNextPair.Click += delegate { ShowPair(SearchItemIndex + 1); };
            tsbViewDetails.Click += new EventHandler(tsbViewDetails_Click);
            tsbExecuteProject.Click += new EventHandler(tsbExecuteProject_Click);
            // The two menu options are saved on every close.
            this.FormClosing += delegate { Properties.Settings.Default.ShowReplaceConfirmation = showReplaceConfirmationWindowToolStripMenuItem.Checked; Properties.Settings.Default.ShowMessageOnSucess = showMessageOnSucessToolStripMenuItem.Checked; Properties.Settings.Default.Save(); };
            this.Load += new EventHandler(frmMain_Load);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            splitMain.SplitterDistance = 190;
            splitResults.SplitterDistance = 300;
            RegExpListHelper.AddRegExpListMenuItems();
            // Arguments are examined before the snapshot below, so whatever ArgsHelper.ExamineArgs
            // puts into the project or form counts as saved and raises no unsaved changes
            // question.
            ArgsHelper.ExamineArgs(Module.args);
            SavedProjectDetails = GetProjectDetails();
        }

        #region Layout of the option controls
        /// <summary>
        /// Creates the search options, shown on the text tab and again, as "2" twins, on the pairs
        /// tab, and the match filter bounds.
        /// </summary>
        private void CreateOptionControls()
        {
            // pnl1 sits on the text tab and pnl2 on the pairs tab; each NewTwin call adds one box
            // to both, so the two panels list the shared options in the same order.
            FlowLayoutPanel pnl1 = new FlowLayoutPanel();
            pnl1.SetBounds(8, 196, 740, 80);
            FlowLayoutPanel pnl2 = new FlowLayoutPanel();
            pnl2.SetBounds(8, 176, 740, 80);
            tpFind.Controls.Add(pnl1);
            tpPairs.Controls.Add(pnl2);

            chkRegexp = NewTwin(pnl1, pnl2, "Regular Expressions", out chkRegExp2);
            chkWildcards = NewTwin(pnl1, pnl2, "Wildcards", out chkWildcards2);
            chkWholeWord = NewTwin(pnl1, pnl2, "Whole Word", out chkWholeWord2);
            chkIgnoreCase = NewTwin(pnl1, pnl2, "Ignore Case", out chkIgnoreCase2);
            chkSingleLine = NewTwin(pnl1, pnl2, "Single Line", out chkSingleLine2);
            chkDelimiter = NewTwin(pnl1, pnl2, "Delimiter", out chkDelimiter2);
            // The delimiter box is moved into the flow panel right after its check box, so it sits
            // beside it.
            pnl1.Controls.Add(txtDelimiter);
            chkMicrosoftWord = NewTwin(pnl1, pnl2, "Microsoft Office and PDF", out chkMicrosoftWord2);
            chkArchives = NewTwin(pnl1, pnl2, "Archives", out chkArchives2);
            chkBinary = NewTwin(pnl1, pnl2, "Binary Files", out chkBinary2);
            chkFindOnly = NewTwin(pnl1, pnl2, "Find Only", out chkFindOnly2);
            chkSearchInResults = NewTwin(pnl1, pnl2, "Search in Results", out chkSearchInResults2);
            chkFilenameSearch = NewTwin(pnl1, pnl2, "File Names Search", out chkFilenameSearch2);
            // These three options exist only on the text tab and have no twin.
            chkFilenameFile = NewCheckBox(pnl1, "Files");
            chkFilenameFile.Checked = true;
            chkFilenameDirectory = NewCheckBox(pnl1, "Directories");
            chkFilenameDirectory.Checked = true;
            chkRetainTimestamp = NewCheckBox(pnl1, "Retain Timestamp");
            // Set after the twins are wired, so the pairs tab copy is checked too.
            chkMicrosoftWord.Checked = true;

            // y is the top of the next bounds row; each NewBounds call lays one row and moves y
            // down 24 pixels, so the seven rows start at 8, 32, 56 and so on up to 152.
            int y = 8;
            NewBounds("Match Count", ref y, out cmbMatchCount1, out txtMatchCount1, out cmbMatchCount2, out txtMatchCount2);
            NewBounds("Line Number", ref y, out cmbLineNumber1, out txtLineNumber1, out cmbLineNumber2, out txtLineNumber2);
            NewBounds("Match Index in File", ref y, out cmbMatchIndex1, out txtMatchIndex1, out cmbMatchIndex2, out txtMatchIndex2);
            NewBounds("Match Index in All Files", ref y, out cmbMatchIndexAll1, out txtMatchIndexAll1, out cmbMatchIndexAll2, out txtMatchIndexAll2);
            NewBounds("Position in Line", ref y, out cmbCharIndex1, out txtCharIndex1, out cmbCharIndex2, out txtCharIndex2);
            NewBounds("Position in File", ref y, out cmbFileCharIndex1, out txtFileCharIndex1, out cmbFileCharIndex2, out txtFileCharIndex2);
            NewBounds("Page / Sheet / Slide", ref y, out cmbPageNumber1, out txtPageNumber1, out cmbPageNumber2, out txtPageNumber2);
            // The bounds tab can scroll when its rows are taller than the tab.
            tpBounds.AutoScroll = true;
        }

        private CheckBox NewCheckBox(Control parent, string text)
        {
            // The shown label is the text passed through TranslateHelper, and AutoSize fits the
            // box to it in the flow panels.
            CheckBox chk = new CheckBox();
            chk.Text = TranslateHelper.Translate(text);
            chk.AutoSize = true;
            parent.Controls.Add(chk);
            return chk;
        }

        /// <summary>
        /// The same option on both tabs: each box follows the other.
        /// </summary>
        private CheckBox NewTwin(Control parent1, Control parent2, string text, out CheckBox twin)
        {
            CheckBox chk = NewCheckBox(parent1, text);
            CheckBox chk2 = NewCheckBox(parent2, text);
            // Checking chk sets SettingTwin and copies to chk2, whose handler sees the flag and
            // does nothing; the flag is cleared after, so the next user change is copied again.
            chk.CheckedChanged += delegate { if (!SettingTwin) { SettingTwin = true; chk2.Checked = chk.Checked; SettingTwin = false; } };
            chk2.CheckedChanged += delegate { if (!SettingTwin) { SettingTwin = true; chk.Checked = chk2.Checked; SettingTwin = false; } };
            twin = chk2;
            return chk;
        }

        /// <summary>
        /// Two bounds of one match filter; the combo's index 0 leaves the bound unset.
        /// </summary>
        private void NewBounds(string text, ref int y, out ComboBox cmb1, out TextBox txt1, out ComboBox cmb2, out TextBox txt2)
        {
            // One row, left to right: label, first bound combo and text, second bound combo and
            // text, all added to tpBounds.
            Label lbl = new Label();
            lbl.Text = TranslateHelper.Translate(text);
            lbl.SetBounds(8, y, 160, 22);
            cmb1 = NewBoundCombo(172, y);
            txt1 = new TextBox();
            txt1.SetBounds(256, y, 60, 22);
            cmb2 = NewBoundCombo(330, y);
            txt2 = new TextBox();
            txt2.SetBounds(414, y, 60, 22);
            tpBounds.Controls.AddRange(new Control[] { lbl, cmb1, txt1, cmb2, txt2 });
            y += 24;
        }

        private ComboBox NewBoundCombo(int x, int y)
        {
            ComboBox cmb = new ComboBox();
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            // Index 0 is the empty item that leaves the bound unset; 1 to 3 are =, >= and <=,
            // stored as the CMB_ values of the criteria.
            cmb.Items.AddRange(new object[] { "", "=", ">=", "<=" });
            cmb.SetBounds(x, y, 80, 22);
            return cmb;
        }
        #endregion

        #region Search terms and file patterns
        /// <summary>
        /// A row of a term or file pattern, with its operation combo on index 0.
        /// </summary>
        private FlowLayoutPanel NewRow(int width, string[] operations, out ComboBox cmbOperation)
        {
            // The row comes back with the combo made but not added; each caller puts the combo
            // first when it adds the row's controls.
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            row.WrapContents = false;
            row.Margin = new Padding(0);
            cmbOperation = new ComboBox();
            cmbOperation.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOperation.Width = width;
            foreach (string operation in operations) cmbOperation.Items.Add(TranslateHelper.Translate(operation));
            // Set before any SelectedIndexChanged handler is attached, so no event fires here.
            cmbOperation.SelectedIndex = 0;
            return row;
        }

        public void btnFindAdd_Click(object sender, EventArgs e)
        {
            ComboBox cmbOperation;
            // The order gives each operation's index; NEAR at index 4 matches
            // CMB_INDEX_NEAR_FIND_OPERATION.
            FlowLayoutPanel row = NewRow(110, new string[] { "AND", "OR", "AND NOT", "OR NOT (XOR)", "NEAR" }, out cmbOperation);

            TextBox txt = new TextBox();
            txt.Width = 260;
            ComboBox cmbNearValue = new ComboBox();
            cmbNearValue.Width = 120;
            TextBox txtNearVal = new TextBox();
            txtNearVal.Width = 40;
            ComboBox cmbNearType = new ComboBox();
            cmbNearType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNearType.Width = 70;
            cmbNearType.Items.AddRange(new object[] { TranslateHelper.Translate("Chars"), TranslateHelper.Translate("Words"), TranslateHelper.Translate("Lines") });
            ComboBox cmbNearValue2 = new ComboBox();
            cmbNearValue2.Width = 120;

            CheckBox chkBetween = new CheckBox();
            chkBetween.Text = TranslateHelper.Translate("Between");
            chkBetween.AutoSize = true;
            TextBox txtBetweenFrom = new TextBox();
            txtBetweenFrom.Width = 60;
            TextBox txtBetweenTo = new TextBox();
            txtBetweenTo.Width = 60;

            // Captured before the row joins the lists, so it equals the row's index in every list:
            // with two rows there, the new row is 2. The term box and the NEAR combo report it in
            // selFind when entered.
            int index = alFindTxt.Count;
            txt.Enter += delegate { selFind = index; };
            cmbNearValue.Enter += delegate { selFind = index; };
            cmbOperation.SelectedIndexChanged += new EventHandler(cmbFindOperation_SelectedIndexChanged);

            row.Controls.AddRange(new Control[] { cmbOperation, txt, cmbNearValue, txtNearVal, cmbNearType, cmbNearValue2, chkBetween, txtBetweenFrom, txtBetweenTo });
            pnlFind.Controls.Add(row);

            alFindOperation.Add(cmbOperation);
            alFindTxt.Add(txt);
            alFindNearValue.Add(cmbNearValue);
            alFindNearVal.Add(txtNearVal);
            alFindNearType.Add(cmbNearType);
            alFindNearValue2.Add(cmbNearValue2);
            alFindBetweenChk.Add(chkBetween);
            alFindBetweenFrom.Add(txtBetweenFrom);
            alFindBetweenTo.Add(txtBetweenTo);
            // Called by hand because SelectedIndex was set before the handler was attached; it
            // must follow the list adds, since the handler finds the row by IndexOf and returns on
            // -1. With AND selected it hides the NEAR controls.
            cmbFindOperation_SelectedIndexChanged(cmbOperation, null);
        }

        /// <summary>
        /// A NEAR row shows the term, the distance, its unit and the text to be near; any other
        /// row shows the plain term box.
        /// </summary>
        public void cmbFindOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The row is found by the combo's position in alFindOperation; a combo not in the list
            // is ignored.
            int i = alFindOperation.IndexOf(sender);
            if (i < 0) return;
            // Only the term box and the four NEAR controls swap; the Between box and its two text
            // boxes show on every row.
            bool near = ((ComboBox)sender).SelectedIndex == CMB_INDEX_NEAR_FIND_OPERATION;
            ((TextBox)alFindTxt[i]).Visible = !near;
            ((ComboBox)alFindNearValue[i]).Visible = near;
            ((TextBox)alFindNearVal[i]).Visible = near;
            ((ComboBox)alFindNearType[i]).Visible = near;
            ((ComboBox)alFindNearValue2[i]).Visible = near;
        }

        public void btnFilesPatternIncAdd_Click(object sender, EventArgs e)
        {
            ComboBox cmbOperation;
            // Pattern operations: index 0 Include, 1 Exclude, 2 Regular Expression, stored as
            // SearchFilePattern.operation.
            FlowLayoutPanel row = NewRow(150, new string[] { "Include", "Exclude", "Regular Expression" }, out cmbOperation);
            ComboBox cmbText = new ComboBox();
            cmbText.Width = 300;
            cmbText.Items.AddRange(new object[] { "*.*", "*.txt", "*.htm;*.html", "*.doc;*.docx;*.xls;*.xlsx;*.ppt;*.pptx;*.pdf" });
            // A new row starts at *.*; the combo is editable, so any pattern can be typed.
            cmbText.Text = "*.*";
            row.Controls.AddRange(new Control[] { cmbOperation, cmbText });
            pnlFilePatterns.Controls.Add(row);
            alFilePatternsComboOperation.Add(cmbOperation);
            alFilePatternsComboText.Add(cmbText);
        }

        /// <summary>
        /// Empties the form back to one term row and one file pattern row, with no paths and no
        /// results.
        /// </summary>
        public void btnClear_Click(object sender, EventArgs e)
        {
            // Paths, exclusions and results go first; then the panels and all parallel lists are
            // emptied together, so the new rows start again at index 0.
            lstIncludePaths.Items.Clear();
            lstExcludePaths.Items.Clear();
            lstExcludedFiles.Items.Clear();
            lstExcludedMatches.Items.Clear();
            ClearResults();
            pnlFind.Controls.Clear();
            foreach (ArrayList al in new ArrayList[] { alFindTxt, alFindOperation, alFindNearValue, alFindNearVal, alFindNearType, alFindNearValue2, alFindBetweenChk, alFindBetweenFrom, alFindBetweenTo, alFilePatternsComboOperation, alFilePatternsComboText })
            {
                al.Clear();
            }
            pnlFilePatterns.Controls.Clear();
            btnFindAdd_Click(null, null);
            btnFilesPatternIncAdd_Click(null, null);
            // No term box of the new rows has been entered yet.
            selFind = -1;
        }
        #endregion

        #region Paths
        private void AddPath(ListBox lst, string path)
        {
            // Blank paths are dropped; Contains compares strings exactly, so a path differing only
            // in case or a trailing backslash is added again.
            if (path.Trim() == "") return;
            if (!lst.Items.Contains(path)) lst.Items.Add(path);
        }

        private void BrowsePath(ListBox lst)
        {
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                AddPath(lst, folderBrowserDialog1.SelectedPath);
            }
        }

        private void RemoveSelected(ListBox lst)
        {
            // Removes the first selected index each time, since a removal shifts the later rows:
            // with rows 2 and 5 selected, row 2 goes, old row 5 becomes 4 and is then the first
            // selected.
            while (lst.SelectedIndices.Count > 0)
            {
                lst.Items.RemoveAt(lst.SelectedIndices[0]);
            }
        }

        /// <summary>
        /// The files and folders the program was started with become include paths.
        /// </summary>
        public void AddFilesFoldesFromWindowsExplorer()
        {
            // Every argument is tried as a path; blank and repeated ones are dropped by AddPath.
            for (int i = 0; i < Module.args.Length; i++)
            {
                AddPath(lstIncludePaths, Module.args[i]);
            }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Reads the form into a new criteria object; SearchProject.DisplayProject writes one back.
        /// Results and exclusions stay with the pair that is shown.
        /// </summary>
        public SearchCriteria GetSearchCriteria()
        {
            // A fresh object on each call; include and exclude paths are copied in list order.
            SearchCriteria sc = new SearchCriteria();
            for (int i = 0; i < lstExcludePaths.Items.Count; i++)
            {
                sc.alSearchExcludePaths.Add(lstExcludePaths.Items[i].ToString());
            }
            for (int i = 0; i < lstIncludePaths.Items.Count; i++)
            {
                sc.alSearchIncludePaths.Add(lstIncludePaths.Items[i].ToString());
            }
            sc.chkSingleLine = chkSingleLine.Checked;
            sc.chkDelimiter = chkDelimiter.Checked;
            sc.Delimiter = txtDelimiter.Text;
            sc.chkArchive = chkArchive.CheckState;
            sc.chkCompressed = chkCompressed.CheckState;
            sc.chkEncrypted = chkEncrypted.CheckState;
            sc.chkSystem = chkSystem.CheckState;
            sc.chkReadOnly = chkReadOnly.CheckState;
            sc.chkHidden = chkHidden.CheckState;
            sc.chkIgnoreCase = chkIgnoreCase.Checked;
            sc.chkRegularExpression = chkRegexp.Checked;
            sc.chkSearchInResultFilesOnly = chkSearchInResults.Checked;
            sc.chkSizeMaximum = chkSizeMaximum.CheckState;
            sc.chkSizeMinimum = chkSizeMinimum.CheckState;
            sc.chkSubdirectories = chkSubdirectories.Checked;
            // The numeric up-down values are decimals, cast to int here, which drops any fraction.
            sc.subDirectoryDepth = (int)nudSubdirectoryDepth.Value;
            sc.chkWholeWord = chkWholeWord.Checked;
            sc.chkWildcards = chkWildcards.Checked;
            sc.chkMicrosoftWord = chkMicrosoftWord.Checked;
            sc.chkFindOnly = chkFindOnly.Checked;
            sc.chkArchives = chkArchives.Checked;
            sc.chkBinary = chkBinary.Checked;
            // Combos are stored as indexes, so their meaning rests on the item order set in the
            // constructor.
            sc.cmbDateOlderType = cmbDateOlderType.SelectedIndex;
            sc.cmbFileDate = cmbFileDate.SelectedIndex;
            sc.cmbFileSizeMaximum = cmbFileSizeMaximum.SelectedIndex;
            sc.cmbFileSizeMinimum = cmbFileSizeMinimum.SelectedIndex;
            sc.datDateFrom = datDateFrom.Value;
            sc.datDateTo = datDateTo.Value;
            sc.nudDateOlderThan = (int)nudDateOlderThan.Value;
            sc.nudSizeMaximum = (int)nudSizeMaximum.Value;
            sc.nudSizeMinimum = (int)nudSizeMinimum.Value;
            sc.ReplaceAction = cmbActionType.SelectedIndex;
            sc.ReplaceText = txtReplace.Text;
            sc.RetainModifiedTimestampOnReplace = chkRetainTimestamp.Checked;
            sc.chkFilename = chkFilenameSearch.Checked;
            sc.chkFilenameFile = chkFilenameFile.Checked;
            sc.chkFilenameDirectory = chkFilenameDirectory.Checked;
            sc.chkDateBetween = chkDateBetween.CheckState;
            sc.chkDateOlderThan = chkDateOlderThan.CheckState;
            sc.UsePairsFindAndReplace = chkUsePairsFindReplace.Checked;

            // One SearchFilePattern per row, in row order, even when its text is empty.
            for (int i = 0; i < alFilePatternsComboOperation.Count; i++)
            {
                SearchFilePattern sfp = new SearchFilePattern();
                sfp.operation = ((ComboBox)alFilePatternsComboOperation[i]).SelectedIndex;
                sfp.value = ((ComboBox)alFilePatternsComboText[i]).Text;
                sc.SearchFilePatterns.Add(sfp);
            }
            for (int i = 0; i < alFindOperation.Count; i++)
            {
                SearchTerm st = new SearchTerm();
                st.operation = ((ComboBox)alFindOperation[i]).SelectedIndex;
                st.near_type = ((ComboBox)alFindNearType[i]).SelectedIndex;
                // An empty or non-numeric distance becomes -1.
                st.near_val = ParseOrUnset(((TextBox)alFindNearVal[i]).Text);
                // A NEAR row keeps its term in the NEAR combo, any other row in the text box; the
                // second NEAR text, unit and Between values are stored for every row.
                st.value = st.operation == CMB_INDEX_NEAR_FIND_OPERATION ? ((ComboBox)alFindNearValue[i]).Text : ((TextBox)alFindTxt[i]).Text;
                st.near_value = ((ComboBox)alFindNearValue2[i]).Text;
                st.betweenBefore = ((TextBox)alFindBetweenFrom[i]).Text;
                st.betweenAfter = ((TextBox)alFindBetweenTo[i]).Text;
                st.betweenSelectBeforeAfter = ((CheckBox)alFindBetweenChk[i]).Checked;
                sc.SearchTerms.Add(st);
            }

            // Excluded files come from the list text, which excludeFileToolStripMenuItem_Click
            // fills with result file paths.
            for (int i = 0; i < lstExcludedFiles.Items.Count; i++)
            {
                sc.ShortExcludedSearchResultFiles.Add(lstExcludedFiles.Items[i].ToString());
            }
            // Only when the shown pair exists in the project are its results and match exclusions
            // carried over.
            if (SearchProject.Instance != null && SearchItemIndex < SearchProject.Instance.SearchItems.Count)
            {
                SearchCriteria current = SearchProject.Instance.CurrentSearchCriteria;
                for (int i = 0; i < current.ShortExcludedSearchResultMatches.Count; i++)
                {
                    // A match exclusion survives only while its description is still listed, so
                    // removing it from lstExcludedMatches drops it from the next criteria.
                    if (lstExcludedMatches.Items.Contains(current.ShortExcludedSearchResultMatches[i].description))
                        sc.ShortExcludedSearchResultMatches.Add(current.ShortExcludedSearchResultMatches[i]);
                }
                // The pair's results and exclusion lists come from the project's current criteria,
                // not from the form.
                sc.SearchResultFiles = current.SearchResultFiles;
                sc.ExcludedSearchResultFiles = current.ExcludedSearchResultFiles;
                sc.ExcludedSearchResultMatches = current.ExcludedSearchResultMatches;
            }

            sc.CMB_CHAR_INDEX1 = cmbCharIndex1.SelectedIndex;
            sc.CMB_CHAR_INDEX2 = cmbCharIndex2.SelectedIndex;
            sc.CMB_FILE_CHAR_INDEX1 = cmbFileCharIndex1.SelectedIndex;
            sc.CMB_FILE_CHAR_INDEX2 = cmbFileCharIndex2.SelectedIndex;
            sc.CMB_MATCH_COUNT1 = cmbMatchCount1.SelectedIndex;
            sc.CMB_MATCH_COUNT2 = cmbMatchCount2.SelectedIndex;
            sc.CMB_PAGE_NUMBER1 = cmbPageNumber1.SelectedIndex;
            sc.CMB_PAGE_NUMBER2 = cmbPageNumber2.SelectedIndex;
            sc.CMB_LINE_NUMBER1 = cmbLineNumber1.SelectedIndex;
            sc.CMB_LINE_NUMBER2 = cmbLineNumber2.SelectedIndex;
            sc.CMB_MATCH_INDEX1 = cmbMatchIndex1.SelectedIndex;
            sc.CMB_MATCH_INDEX2 = cmbMatchIndex2.SelectedIndex;
            sc.CMB_MATCH_INDEX_ALL1 = cmbMatchIndexAll1.SelectedIndex;
            sc.CMB_MATCH_INDEX_ALL2 = cmbMatchIndexAll2.SelectedIndex;
            // Each bound text goes through ParseOrUnset: "12" gives 12, while "" or "abc" gives
            // -1.
            sc.CHAR_INDEX1 = ParseOrUnset(txtCharIndex1.Text);
            sc.CHAR_INDEX2 = ParseOrUnset(txtCharIndex2.Text);
            sc.FILE_CHAR_INDEX1 = ParseOrUnset(txtFileCharIndex1.Text);
            sc.FILE_CHAR_INDEX2 = ParseOrUnset(txtFileCharIndex2.Text);
            sc.LINE_NUMBER1 = ParseOrUnset(txtLineNumber1.Text);
            sc.LINE_NUMBER2 = ParseOrUnset(txtLineNumber2.Text);
            sc.MATCH_INDEX1 = ParseOrUnset(txtMatchIndex1.Text);
            sc.MATCH_INDEX2 = ParseOrUnset(txtMatchIndex2.Text);
            sc.MATCH_INDEX_ALL1 = ParseOrUnset(txtMatchIndexAll1.Text);
            sc.MATCH_INDEX_ALL2 = ParseOrUnset(txtMatchIndexAll2.Text);
            sc.MATCH_COUNT1 = ParseOrUnset(txtMatchCount1.Text);
            sc.MATCH_COUNT2 = ParseOrUnset(txtMatchCount2.Text);
            sc.PAGE_NUMBER1 = ParseOrUnset(txtPageNumber1.Text);
            sc.PAGE_NUMBER2 = ParseOrUnset(txtPageNumber2.Text);

            // The pairs are copied row by row into the new criteria's own table, find and replace
            // as text.
            for (int i = 0; i < dtPairs.Rows.Count; i++)
            {
                DataRow dr = sc.dtPairs.NewRow();
                dr["find"] = dtPairs.Rows[i]["find"].ToString();
                dr["replace"] = dtPairs.Rows[i]["replace"].ToString();
                // A row whose change cell is DBNull gets SearchRelated.ReplaceReplace.
                dr["change"] = dtPairs.Rows[i]["change"] == DBNull.Value ? SearchRelated.ReplaceReplace : dtPairs.Rows[i]["change"];
                sc.dtPairs.Rows.Add(dr);
            }
            return sc;
        }

        /// <summary>
        /// An empty box is an unset value, -1.
        /// </summary>
        private static int ParseOrUnset(string text)
        {
            // TryParse takes a sign and surrounding spaces, so " 7 " gives 7 and "1.5" gives -1; a
            // typed "-1" means the same as an empty box.
            int value;
            if (int.TryParse(text, out value)) return value;
            return -1;
        }
        #endregion

        #region Search
        private void tsbFind_Click(object sender, EventArgs e)
        {
            // A second click while a search runs is ignored, since RunWorkerAsync throws on a busy
            // worker.
            if (bwSearch.IsBusy) return;
            // The shown pair is stored in the project first, then the form is read into the
            // criteria the worker will use.
            SearchProject.Instance.UpdateSearchCriteria();
            SearchCriteria sc = GetSearchCriteria();
            if (sc.UsePairsFindAndReplace)
            {
                // Each row of the pairs is one group of a single alternation, so a match's group
                // tells its row to the replace.
                SearchTerm st = new SearchTerm();
                st.operation = 0;
                // In pairs mode the term rows are dropped and one term with operation 0 carries
                // every pair: find texts cat and dog give (cat)|(dog), each text first through
                // Module.RegexEscape unless regular expressions are on. With no rows the value
                // stays null.
                for (int i = 0; i < dtPairs.Rows.Count; i++)
                {
                    string find = dtPairs.Rows[i]["find"].ToString();
                    st.value += (i > 0 ? "|" : "") + "(" + (sc.chkRegularExpression ? find : Module.RegexEscape(find)) + ")";
                }
                sc.SearchTerms.Clear();
                sc.SearchTerms.Add(st);
            }
            // Cleared before the run, so the completion handler shows only errors from this
            // search.
            Module.ErrorMsg = "";
            CancelledSearch = false;
            // DoWork reads this field and the completion handler copies results from it, so it
            // must be set before RunWorkerAsync.
            SearchCriteria = sc;
            tsbProgress.Value = 0;
            tsbProgress.Visible = true;
            tsbCancel.Visible = true;
            tsbCancel.Enabled = true;
            // Find stays disabled and cancel enabled until the completion handler restores them.
            tsbFind.Enabled = false;
            bwSearch.RunWorkerAsync();
        }

        private void bwSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; SearchFiles reports through bwSearch, and the two
            // handlers below get those reports on the UI thread.
            SearchHelper.SearchFiles(SearchCriteria, bwSearch);
        }

        private void bwSearch_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress codes: -2 carries a total that becomes the bar's maximum, at least 1, so 0
            // gives 1; -3 carries a position capped at the maximum, so 120 against 100 shows 100.
            // Other percentages are ignored.
            if (e.ProgressPercentage == -2)
            {
                tsbProgress.Maximum = Math.Max(1, (int)e.UserState);
            }
            else if (e.ProgressPercentage == -3)
            {
                tsbProgress.Value = Math.Min(tsbProgress.Maximum, (int)e.UserState);
            }
        }

        private void bwSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Controls are restored first, so they are back even when the search failed.
            tsbProgress.Visible = false;
            tsbCancel.Visible = false;
            tsbFind.Enabled = true;
            // On an error nothing is copied into the project and the earlier results stay shown.
            if (e.Error != null)
            {
                Module.ShowError("An error occured", e.Error);
                return;
            }
            // The finished search's results and exclusions go into the project's current pair, and
            // ShowResults rebuilds both result tabs from them.
            SearchProject.Instance.alSearchResultFiles = SearchCriteria.SearchResultFiles;
            SearchProject.Instance.CurrentSearchCriteria.ExcludedSearchResultFiles = SearchCriteria.ExcludedSearchResultFiles;
            SearchProject.Instance.CurrentSearchCriteria.ExcludedSearchResultMatches = SearchCriteria.ExcludedSearchResultMatches;
            ShowResults();
            // During a project run the next step is queued with BeginInvoke to run on the UI
            // thread after this handler returns, and the messages and tab switch below are
            // skipped.
            if (SearchProject.Instance.ExecutingProject)
            {
                BeginInvoke(new Action(ExecuteProjectNextStep));
                return;
            }
            // Collected errors are shown instead of switching tabs; a cancelled search lists what
            // was copied without switching.
            if (Module.ErrorMsg != string.Empty)
            {
                Module.ShowMessage(Module.ErrorMsg);
            }
            else if (!CancelledSearch)
            {
                MiscHelper.SelectTcFindTab("Results");
            }
        }

        private void tsbCancel_Click(object sender, EventArgs e)
        {
            // The flag is set at once for the completion handler; CancelAsync only sets the
            // worker's CancellationPending request.
            CancelledSearch = true;
            tsbCancel.Enabled = false;
            if (bwSearch.IsBusy) bwSearch.CancelAsync();
        }
        #endregion

        #region Results
        private void ClearResults()
        {
            // Views and match lists are emptied, and the match lists get new empty ArrayLists so
            // they no longer hold a file's own match list.
            lv0Results.Items.Clear();
            lv1ResultsContext.Items.Clear();
            lst0ResultDetails.Items.Clear();
            lst1ResultsContext.Items.Clear();
            lst0ResultDetails.SearchResultMatches = new ArrayList();
            lst1ResultsContext.SearchResultMatches = new ArrayList();
            LastSearchResultFile = null;
            LastSearchResultMatchIndex = -1;
            // The preview is marked uninitialized and emptied, with no file or match chosen.
            rtbResult.Initialized = false;
            rtbResult.Text = "";
        }

        private void ShowResults()
        {
            ClearResults();
            // Files are added in list order, so row i of each result view is
            // alSearchResultFiles[i], which the selection handlers rely on.
            for (int i = 0; i < alSearchResultFiles.Count; i++)
            {
                AddMatchToResult((SearchResultFile)alSearchResultFiles[i]);
            }
        }

        /// <summary>
        /// Lists one result file in both result views.
        /// </summary>
        public void AddMatchToResult(SearchResultFile srf)
        {
            // A file inside an archive exists only unpacked, so it has no attributes to show.
            ListViewItem lvi = new ListViewItem(new string[] { srf.Name, srf.Path, srf.FoundString, srf.SizeInKB.ToString(), srf.Date.ToString(), srf.FileType, srf.IsArchive ? "" : srf.AttributesString });
            // lv0Results gets every column; lv1ResultsContext gets name, path and found string
            // only.
            lv0Results.Items.Add(lvi);
            lv1ResultsContext.Items.Add(new ListViewItem(new string[] { srf.Name, srf.Path, srf.FoundString }));
        }

        private void lvResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = (ListView)sender;
            // Only the first selected row counts; clicking the file already shown does nothing, so
            // its chosen match is kept.
            if (lv.SelectedIndices.Count == 0) return;
            SearchResultFile srf = (SearchResultFile)alSearchResultFiles[lv.SelectedIndices[0]];
            if (srf == LastSearchResultFile) return;
            LastSearchResultFile = srf;
            // A new file starts with no match chosen, so PrepareTextbox gets -1.
            LastSearchResultMatchIndex = -1;
            ShowMatches();
            EditorHelper.PrepareTextbox(LastSearchResultMatchIndex);
        }

        /// <summary>
        /// Both match lists show the matches of the chosen file; each list shares the file's own
        /// list of matches, so removing a row removes the match.
        /// </summary>
        private void ShowMatches()
        {
            lst0ResultDetails.Items.Clear();
            lst1ResultsContext.Items.Clear();
            lst0ResultDetails.SearchResultMatches = LastSearchResultFile.SearchResultMatches;
            lst1ResultsContext.SearchResultMatches = LastSearchResultFile.SearchResultMatches;
            // Each match's value is one row, so row i of both lists is match i.
            for (int i = 0; i < LastSearchResultFile.SearchResultMatches.Count; i++)
            {
                string value = ((SearchResultMatch)LastSearchResultFile.SearchResultMatches[i]).value;
                lst0ResultDetails.Items.Add(value);
                lst1ResultsContext.Items.Add(value);
            }
        }

        private void lstResultDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox lst = (ListBox)sender;
            // A cleared selection or no chosen file leaves the last match index as it was.
            if (lst.SelectedIndex < 0 || LastSearchResultFile == null) return;
            LastSearchResultMatchIndex = lst.SelectedIndex;
            EditorHelper.PrepareTextbox(LastSearchResultMatchIndex);
        }

        /// <summary>
        /// Orders the chosen file's matches by their value.
        /// </summary>
        private void SortMatches(IComparer comparer)
        {
            if (LastSearchResultFile == null) return;
            // Sorts the file's own list in place, so later match indexes refer to the new order;
            // the lists are redrawn and the preview reset with -1, as old indexes no longer point
            // at the same matches.
            LastSearchResultFile.SearchResultMatches.Sort(comparer);
            ShowMatches();
            EditorHelper.PrepareTextbox(-1);
        }

        /// <summary>
        /// The selected result files go to the excluded files, which the next search leaves out.
        /// </summary>
        private void excludeFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The list view is taken from the tab in front, so the context tab works too; its row
            // indexes map onto alSearchResultFiles.
            ListView lv = tcFind.SelectedTab == tpResultsContext ? lv1ResultsContext : lv0Results;
            for (int i = 0; i < lv.SelectedIndices.Count; i++)
            {
                // Goes through AddPath, so a file already excluded is not listed twice.
                AddPath(lstExcludedFiles, ((SearchResultFile)alSearchResultFiles[lv.SelectedIndices[i]]).FilePath);
            }
        }

        /// <summary>
        /// The selected matches go to the excluded matches, which the next search leaves out.
        /// </summary>
        private void excludeMatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The indexes refer to LastSearchResultFile's matches; nothing happens when they are
            // null or no file is chosen.
            ListBox.SelectedIndexCollection indexes = MiscHelper.GetMultipleSelectedSearchResultMatchIndex();
            if (indexes == null || LastSearchResultFile == null) return;
            for (int i = 0; i < indexes.Count; i++)
            {
                SearchResultMatch srm = (SearchResultMatch)LastSearchResultFile.SearchResultMatches[indexes[i]];
                ShortExcludedSearchResultMatch erm = new ShortExcludedSearchResultMatch();
                erm.spos = srm.spos;
                erm.value = srm.value;
                erm.SearchResultFilepath = LastSearchResultFile.FilePath;
                // The description identifies the exclusion: a match at 12 with value foo in a.txt
                // gives "a.txt : 12 : foo". One already listed is skipped, and GetSearchCriteria
                // keeps only exclusions whose description stays listed.
                erm.description = LastSearchResultFile.FilePath + " : " + srm.spos.ToString() + " : " + srm.value;
                if (lstExcludedMatches.Items.Contains(erm.description)) continue;
                SearchProject.Instance.CurrentSearchCriteria.ShortExcludedSearchResultMatches.Add(erm);
                lstExcludedMatches.Items.Add(erm.description);
            }
        }

        /// <summary>
        /// Keeps the match list of the chosen file shown on both result tabs.
        /// </summary>
        public void tcFind_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tcFind.SelectedTab == tpResults || tcFind.SelectedTab == tpResultsContext)
            {
                // When rows were removed through one tab, the first list's count differs from the
                // file's and both lists are rebuilt: 5 rows shown against 4 matches left calls
                // ShowMatches.
                if (LastSearchResultFile != null && lst0ResultDetails.Items.Count != LastSearchResultFile.SearchResultMatches.Count) ShowMatches();
            }
        }
        #endregion

        #region Replace
        /// <summary>
        /// The replace text becomes the content of a file, or, for the replace list action, the
        /// list file's path.
        /// </summary>
        private void btnReplaceFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            // With the action at SearchRelated.ReplaceGroups the box gets the bare path; any other
            // action gets it after the translated "Replace with file : " prefix. A cancelled
            // dialog leaves the box as it is.
            if (cmbActionType.SelectedIndex == SearchRelated.ReplaceGroups)
                txtReplace.Text = dlg.FileName;
            else
                txtReplace.Text = TranslateHelper.Translate("Replace with file : ") + dlg.FileName;
        }

        /// <summary>
        /// Puts back the files as the backups of the last replace hold them.
        /// </summary>
        private void undoToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Nothing is restored unless the user answers yes.
            if (MessageBox.Show(TranslateHelper.Translate("Are you sure that you want to undo the last replace ?"), Module.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            try
            {
                for (int i = 0; i < SearchProject.Instance.LastBackupFiles.Count; i++)
                {
                    string backup = SearchProject.Instance.LastBackupFiles[i];
                    // The target is the backup path with SettingsHelper.BackupFilesExtension cut
                    // off its end, so a backup named report.txt plus that extension is copied over
                    // report.txt, overwriting it.
                    File.Copy(backup, backup.Substring(0, backup.Length - SettingsHelper.BackupFilesExtension.Length), true);
                }
                // Cleared only after every copy succeeds; if one fails, the error is shown, files
                // copied before it stay restored and the list is kept.
                SearchProject.Instance.LastBackupFiles = new LastBackupStringArrayList();
                Module.ShowMessage("Operation completed successfully");
            }
            catch (Exception ex)
            {
                Module.ShowError("An error occured", ex);
            }
        }

        private void externalEditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Needs a chosen result file; the editor path and arguments come from MiscHelper, and
            // a failed start is shown as an error.
            if (LastSearchResultFile == null)
            {
                Module.ShowMessage("Please select a file");
                return;
            }
            try
            {
                Process.Start(MiscHelper.GetExternalApplicationFilepath(), MiscHelper.GetExternalApplicationParameters(LastSearchResultFile.FilePath));
            }
            catch (Exception ex)
            {
                Module.ShowError("An error occured", ex);
            }
        }
        #endregion

        #region Project
        /// <summary>
        /// Project detail text at the last form load, new project, load or save; ConfirmDropChanges
        /// compares against it.
        /// </summary>
        private string SavedProjectDetails = "";

        /// <summary>
        /// The project as ViewSearchDetails shows each pair, to tell unsaved changes.
        /// </summary>
        private string GetProjectDetails()
        {
            // The shown pair's form edits are stored in the project before its details are read,
            // so they count as changes.
            SearchProject.Instance.UpdateSearchCriteria();
            string details = "";
            for (int i = 0; i < SearchProject.Instance.SearchItems.Count; i++)
            {
                // Every pair's details are joined in order, so a change to any pair, or to the
                // number of pairs, changes the text.
                details += SearchProject.Instance.ViewSearchDetails(i);
            }
            return details;
        }

        /// <summary>
        /// True when nothing is unsaved or the user lets it go.
        /// </summary>
        private bool ConfirmDropChanges()
        {
            // Equal text means nothing to lose, so no question is asked; otherwise only Yes goes
            // on.
            if (GetProjectDetails() == SavedProjectDetails) return true;
            return MessageBox.Show(TranslateHelper.Translate("The project has unsaved changes. Do you want to continue ?"), Module.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void newProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!ConfirmDropChanges()) return;
            btnClear_Click(null, null);
            // btnClear_Click resets the form but not the pairs table, so its rows are cleared
            // here.
            dtPairs.Rows.Clear();
            new SearchProject();
            this.Text = Module.ApplicationTitle;
            SearchProject.Instance.UpdateSearchPositionLabel();
            // The empty project becomes the saved baseline.
            SavedProjectDetails = GetProjectDetails();
        }

        public void LoadProject(string filepath)
        {
            // The question comes before any load; the baseline moves only when the load succeeds,
            // so a failed load leaves it as it was.
            if (!ConfirmDropChanges()) return;
            try
            {
                SearchProjectFileHelper.LoadProject(filepath, false);
                SavedProjectDetails = GetProjectDetails();
            }
            catch (Exception ex)
            {
                Module.ShowError("Error could not load project", ex);
            }
        }

        private void openProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = TranslateHelper.Translate("Project Files") + " (*.msr)|*.msr|" + TranslateHelper.Translate("All Files") + " (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK) LoadProject(dlg.FileName);
        }

        public void SaveProject(string filepath)
        {
            try
            {
                SearchProjectFileHelper.SaveProject(filepath);
                // The path and baseline change only after the save succeeds, so a failed Save As
                // keeps the old path.
                SearchProject.Instance.Filepath = filepath;
                SavedProjectDetails = GetProjectDetails();
            }
            catch (Exception ex)
            {
                Module.ShowError("An error occured", ex);
            }
        }

        private void saveProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A project never saved has an empty path and goes through Save As.
            if (SearchProject.Instance.Filepath == "")
                saveProjectAsToolStripMenuItem_Click(sender, e);
            else
                SaveProject(SearchProject.Instance.Filepath);
        }

        private void saveProjectAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = TranslateHelper.Translate("Project Files") + " (*.msr)|*.msr";
            if (dlg.ShowDialog(this) == DialogResult.OK) SaveProject(dlg.FileName);
        }

        private void recentProjectsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            recentProjectsToolStripMenuItem.DropDownItems.Clear();
            // Recent projects are one newline-separated setting; empty entries are dropped.
            foreach (string filepath in SettingsHelper.GetString("RecentProjects", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Copied to a local so each menu item's handler keeps its own path.
                string path = filepath;
                recentProjectsToolStripMenuItem.DropDownItems.Add(path, null, delegate { LoadProject(path); });
            }
        }

        private void tsbAddPair_Click(object sender, EventArgs e)
        {
            // The shown pair is stored before the new one is added; the index is set to the last
            // existing pair before AddSearchToProject and DisplayProject run.
            SearchProject.Instance.UpdateSearchCriteria();
            SearchItemIndex = SearchProject.Instance.SearchItems.Count - 1;
            SearchProject.Instance.AddSearchToProject();
            SearchProject.Instance.DisplayProject();
        }

        private void tsbRemovePair_Click(object sender, EventArgs e)
        {
            // The last remaining pair is never removed; after a removal the index is clamped, so
            // removing the third of three pairs moves it from 2 to 1.
            if (SearchProject.Instance.SearchItems.Count < 2) return;
            SearchProject.Instance.RemoveSearchFromProject(SearchItemIndex);
            if (SearchItemIndex >= SearchProject.Instance.SearchItems.Count) SearchItemIndex = SearchProject.Instance.SearchItems.Count - 1;
            SearchProject.Instance.DisplayProject();
        }

        /// <summary>
        /// Keeps the shown pair's settings and shows the pair at index.
        /// </summary>
        public void ShowPair(int index)
        {
            // Out-of-range indexes are ignored, so Previous on the first pair and Next on the last
            // do nothing; otherwise the shown pair is stored before the index moves.
            if (index < 0 || index >= SearchProject.Instance.SearchItems.Count) return;
            SearchProject.Instance.UpdateSearchCriteria();
            SearchItemIndex = index;
            SearchProject.Instance.DisplayProject();
        }

        private void tsbViewDetails_Click(object sender, EventArgs e)
        {
            // Stored first so the details show the form's current settings.
            SearchProject.Instance.UpdateSearchCriteria();
            frmMessage frm = new frmMessage();
            frm.lblMsg.Text = TranslateHelper.Translate("SEARCH AND REPLACE DETAILS");
            frm.txtMsg.Text = SearchProject.Instance.ViewSearchDetails(SearchItemIndex);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Searches each pair in turn and, unless it is find only, replaces in all its results.
        /// </summary>
        private void tsbExecuteProject_Click(object sender, EventArgs e)
        {
            // Starts the chain: pair 0 is shown and searched, and each completion then calls
            // ExecuteProjectNextStep, which replaces and moves on.
            SearchProject.Instance.UpdateSearchCriteria();
            SearchProject.Instance.ExecutingProject = true;
            ShowPair(0);
            tsbFind_Click(null, null);
        }

        private void ExecuteProjectNextStep()
        {
            // A pair is replaced only when the search was not cancelled, the pair is not find only
            // and it found at least one file; every result row is selected on the results tab
            // before ReplaceHelper.ReplaceAllForFile.
            if (!CancelledSearch && !SearchProject.Instance.CurrentSearchCriteria.chkFindOnly && lv0Results.Items.Count > 0)
            {
                tcFind.SelectedTab = tpResults;
                foreach (ListViewItem lvi in lv0Results.Items) lvi.Selected = true;
                ReplaceHelper.ReplaceAllForFile();
            }
            // The run ends after the last pair or a cancel by clearing ExecutingProject, so
            // completion handlers go back to their normal messages and tab switch.
            if (CancelledSearch || SearchItemIndex + 1 >= SearchProject.Instance.SearchItems.Count)
            {
                SearchProject.Instance.ExecutingProject = false;
                return;
            }
            // Otherwise the next pair is shown, storing the current one, and its search starts;
            // with three pairs, steps follow the searches of pairs 0, 1 and 2.
            ShowPair(SearchItemIndex + 1);
            tsbFind_Click(null, null);
        }
        #endregion

        private void cmbActionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The between and match group controls each show only for their own action; the plain
            // replace box shows for every action index below ReplaceBetweenValues.
            ReplaceBetweenControl.Visible = cmbActionType.SelectedIndex == SearchRelated.ReplaceBetweenValues;
            ReplaceMatchGroup.Visible = cmbActionType.SelectedIndex == SearchRelated.ReplaceMatchGroup;
            txtReplace.Visible = cmbActionType.SelectedIndex < SearchRelated.ReplaceBetweenValues;
        }
    }
}
