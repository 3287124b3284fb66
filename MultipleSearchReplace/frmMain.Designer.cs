using System.Drawing;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.newProjectToolStripMenuItem = new ToolStripMenuItem();
            this.openProjectToolStripMenuItem = new ToolStripMenuItem();
            this.saveProjectToolStripMenuItem = new ToolStripMenuItem();
            this.saveProjectAsToolStripMenuItem = new ToolStripMenuItem();
            this.recentProjectsToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.undoToolStripMenuItem2 = new ToolStripMenuItem();
            this.importPairsToolStripMenuItem = new ToolStripMenuItem();
            this.externalEditToolStripMenuItem = new ToolStripMenuItem();
            this.tiInsertRegExp = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.showReplaceConfirmationWindowToolStripMenuItem = new ToolStripMenuItem();
            this.showMessageOnSucessToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip1 = new ToolStrip();
            this.tsbFind = new ToolStripButton();
            this.tsbReplace = new ToolStripButton();
            this.tsbReplaceSelected = new ToolStripButton();
            this.tsbAddPair = new ToolStripButton();
            this.tsbRemovePair = new ToolStripButton();
            this.tsbPreviousPair = new ToolStripButton();
            this.tsbNextPair = new ToolStripButton();
            this.tsbViewDetails = new ToolStripButton();
            this.tsbExecuteProject = new ToolStripButton();
            this.tsbCancel = new ToolStripButton();
            this.tsbProgress = new ToolStripProgressBar();
            this.splitMain = new SplitContainer();
            this.lblSearchPosition = new Label();
            this.tcOptions = new TabControl();
            this.tpPaths = new TabPage();
            this.tpFilePatterns = new TabPage();
            this.tpFilters = new TabPage();
            this.tpBounds = new TabPage();
            this.tpExcluded = new TabPage();
            this.lstIncludePaths = new ListBox();
            this.lstExcludePaths = new ListBox();
            this.txtPath = new TextBox();
            this.btnIncludeAdd = new Button();
            this.btnIncludeBrowse = new Button();
            this.btnIncludeRemove = new Button();
            this.btnExcludeAdd = new Button();
            this.btnExcludeBrowse = new Button();
            this.btnExcludeRemove = new Button();
            this.chkSubdirectories = new CheckBox();
            this.nudSubdirectoryDepth = new NumericUpDown();
            this.pnlFilePatterns = new FlowLayoutPanel();
            this.btnFilesPatternIncAdd = new Button();
            this.chkSizeMinimum = new CheckBox();
            this.nudSizeMinimum = new NumericUpDown();
            this.cmbFileSizeMinimum = new ComboBox();
            this.chkSizeMaximum = new CheckBox();
            this.nudSizeMaximum = new NumericUpDown();
            this.cmbFileSizeMaximum = new ComboBox();
            this.cmbFileDate = new ComboBox();
            this.chkDateBetween = new CheckBox();
            this.datDateFrom = new DateTimePicker();
            this.datDateTo = new DateTimePicker();
            this.chkDateOlderThan = new CheckBox();
            this.nudDateOlderThan = new NumericUpDown();
            this.cmbDateOlderType = new ComboBox();
            this.chkArchive = new CheckBox();
            this.chkCompressed = new CheckBox();
            this.chkEncrypted = new CheckBox();
            this.chkHidden = new CheckBox();
            this.chkReadOnly = new CheckBox();
            this.chkSystem = new CheckBox();
            this.lstExcludedFiles = new ListBox();
            this.lstExcludedMatches = new ListBox();
            this.btnExcludedRemove = new Button();
            this.splitResults = new SplitContainer();
            this.tcFind = new TabControl();
            this.tpFind = new TabPage();
            this.tpPairs = new TabPage();
            this.tpResults = new TabPage();
            this.tpResultsContext = new TabPage();
            this.chkUseTextFindReplace = new CheckBox();
            this.pnlFind = new FlowLayoutPanel();
            this.btnFindAdd = new Button();
            this.lblReplace = new Label();
            this.cmbActionType = new ComboBox();
            this.txtReplace = new TextBox();
            this.btnReplaceFile = new Button();
            this.ReplaceBetweenControl = new ReplaceBetweenControl();
            this.ReplaceMatchGroup = new ReplaceMatchGroup();
            this.txtDelimiter = new TextBox();
            this.chkUsePairsFindReplace = new CheckBox();
            this.dgPairs = new DataGridView();
            this.btnImport = new Button();
            this.splitResults0 = new SplitContainer();
            this.lv0Results = new CustomListView();
            this.lst0ResultDetails = new CustomListbox();
            this.cmsResultDetails = new ContextMenuStrip(this.components);
            this.sortAscendingToolStripMenuItem = new ToolStripMenuItem();
            this.sortDescendingToolStripMenuItem = new ToolStripMenuItem();
            this.excludeMatchToolStripMenuItem = new ToolStripMenuItem();
            this.cmsResults = new ContextMenuStrip(this.components);
            this.excludeFileToolStripMenuItem = new ToolStripMenuItem();
            this.splitResults1 = new SplitContainer();
            this.lv1ResultsContext = new CustomListView();
            this.lst1ResultsContext = new CustomListboxMultiline();
            this.lblEditorFilepath = new Label();
            this.rtbResult = new CustomRichtextbox();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.bwSearch = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.fileToolStripMenuItem.Text = TranslateHelper.Translate("File");
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.newProjectToolStripMenuItem, this.openProjectToolStripMenuItem, this.saveProjectToolStripMenuItem, this.saveProjectAsToolStripMenuItem, this.recentProjectsToolStripMenuItem, new ToolStripSeparator(), this.exitToolStripMenuItem });
            this.newProjectToolStripMenuItem.Text = TranslateHelper.Translate("New Project");
            this.openProjectToolStripMenuItem.Text = TranslateHelper.Translate("Open Project");
            this.saveProjectToolStripMenuItem.Text = TranslateHelper.Translate("Save Project");
            this.saveProjectAsToolStripMenuItem.Text = TranslateHelper.Translate("Save Project As");
            this.recentProjectsToolStripMenuItem.Text = TranslateHelper.Translate("Recent Projects");
            this.exitToolStripMenuItem.Text = TranslateHelper.Translate("Exit");
            this.editToolStripMenuItem.Text = TranslateHelper.Translate("Edit");
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.undoToolStripMenuItem2, this.importPairsToolStripMenuItem, this.externalEditToolStripMenuItem, this.tiInsertRegExp });
            this.undoToolStripMenuItem2.Text = TranslateHelper.Translate("Undo Last Replace");
            this.undoToolStripMenuItem2.Enabled = false;
            this.importPairsToolStripMenuItem.Text = TranslateHelper.Translate("Import Find/Replace Pairs");
            this.externalEditToolStripMenuItem.Text = TranslateHelper.Translate("Edit with External Application");
            this.tiInsertRegExp.Text = TranslateHelper.Translate("Insert Regular Expression");
            this.toolsToolStripMenuItem.Text = TranslateHelper.Translate("Tools");
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.optionsToolStripMenuItem, this.showReplaceConfirmationWindowToolStripMenuItem, this.showMessageOnSucessToolStripMenuItem });
            this.optionsToolStripMenuItem.Text = TranslateHelper.Translate("Options");
            this.showReplaceConfirmationWindowToolStripMenuItem.Text = TranslateHelper.Translate("Show Replace Confirmation Window");
            this.showReplaceConfirmationWindowToolStripMenuItem.CheckOnClick = true;
            this.showMessageOnSucessToolStripMenuItem.Text = TranslateHelper.Translate("Show Message on Success");
            this.showMessageOnSucessToolStripMenuItem.CheckOnClick = true;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.editToolStripMenuItem, this.toolsToolStripMenuItem });
            //
            // toolStrip1
            //
            this.tsbFind.Text = TranslateHelper.Translate("Find");
            this.tsbReplace.Text = TranslateHelper.Translate("Replace in Selected Files");
            this.tsbReplaceSelected.Text = TranslateHelper.Translate("Replace Selected Matches");
            this.tsbAddPair.Text = TranslateHelper.Translate("Add Pair");
            this.tsbRemovePair.Text = TranslateHelper.Translate("Remove Pair");
            this.tsbPreviousPair.Text = "<";
            this.tsbNextPair.Text = ">";
            this.tsbViewDetails.Text = TranslateHelper.Translate("View Details");
            this.tsbExecuteProject.Text = TranslateHelper.Translate("Execute Project");
            this.tsbCancel.Text = TranslateHelper.Translate("Cancel");
            this.tsbCancel.Visible = false;
            this.tsbProgress.Visible = false;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tsbFind, this.tsbReplace, this.tsbReplaceSelected, new ToolStripSeparator(), this.tsbAddPair, this.tsbRemovePair, this.tsbPreviousPair, this.tsbNextPair, this.tsbViewDetails, this.tsbExecuteProject, new ToolStripSeparator(), this.tsbCancel, this.tsbProgress });
            //
            // tpPaths
            //
            this.tpPaths.Text = TranslateHelper.Translate("Paths");
            this.txtPath.SetBounds(8, 8, 520, 22);
            this.lstIncludePaths.SetBounds(8, 36, 520, 70);
            this.lstExcludePaths.SetBounds(8, 112, 520, 50);
            this.btnIncludeAdd.SetBounds(536, 36, 90, 23);
            this.btnIncludeAdd.Text = TranslateHelper.Translate("Include");
            this.btnIncludeBrowse.SetBounds(632, 36, 90, 23);
            this.btnIncludeBrowse.Text = TranslateHelper.Translate("Browse...");
            this.btnIncludeRemove.SetBounds(728, 36, 90, 23);
            this.btnIncludeRemove.Text = TranslateHelper.Translate("Remove");
            this.btnExcludeAdd.SetBounds(536, 112, 90, 23);
            this.btnExcludeAdd.Text = TranslateHelper.Translate("Exclude");
            this.btnExcludeBrowse.SetBounds(632, 112, 90, 23);
            this.btnExcludeBrowse.Text = TranslateHelper.Translate("Browse...");
            this.btnExcludeRemove.SetBounds(728, 112, 90, 23);
            this.btnExcludeRemove.Text = TranslateHelper.Translate("Remove");
            this.chkSubdirectories.SetBounds(536, 70, 130, 22);
            this.chkSubdirectories.Text = TranslateHelper.Translate("Subdirectories");
            this.chkSubdirectories.Checked = true;
            this.nudSubdirectoryDepth.SetBounds(672, 70, 60, 22);
            this.nudSubdirectoryDepth.Maximum = 1000;
            this.tpPaths.Controls.AddRange(new Control[] { this.txtPath, this.lstIncludePaths, this.lstExcludePaths, this.btnIncludeAdd, this.btnIncludeBrowse, this.btnIncludeRemove, this.btnExcludeAdd, this.btnExcludeBrowse, this.btnExcludeRemove, this.chkSubdirectories, this.nudSubdirectoryDepth });
            //
            // tpFilePatterns
            //
            this.tpFilePatterns.Text = TranslateHelper.Translate("File Patterns");
            this.pnlFilePatterns.SetBounds(8, 8, 520, 150);
            this.pnlFilePatterns.FlowDirection = FlowDirection.TopDown;
            this.pnlFilePatterns.WrapContents = false;
            this.pnlFilePatterns.AutoScroll = true;
            this.btnFilesPatternIncAdd.SetBounds(536, 8, 90, 23);
            this.btnFilesPatternIncAdd.Text = TranslateHelper.Translate("Add");
            this.tpFilePatterns.Controls.AddRange(new Control[] { this.pnlFilePatterns, this.btnFilesPatternIncAdd });
            //
            // tpFilters
            //
            this.tpFilters.Text = TranslateHelper.Translate("Filters");
            this.chkSizeMinimum.SetBounds(8, 8, 130, 22);
            this.chkSizeMinimum.Text = TranslateHelper.Translate("Minimum Size");
            this.nudSizeMinimum.SetBounds(140, 8, 80, 22);
            this.nudSizeMinimum.Maximum = 100000000;
            this.nudSizeMinimum.Value = 100;
            this.cmbFileSizeMinimum.SetBounds(224, 8, 60, 22);
            this.chkSizeMaximum.SetBounds(8, 34, 130, 22);
            this.chkSizeMaximum.Text = TranslateHelper.Translate("Maximum Size");
            this.nudSizeMaximum.SetBounds(140, 34, 80, 22);
            this.nudSizeMaximum.Maximum = 100000000;
            this.nudSizeMaximum.Value = 100;
            this.cmbFileSizeMaximum.SetBounds(224, 34, 60, 22);
            this.cmbFileDate.SetBounds(300, 8, 150, 22);
            this.chkDateBetween.SetBounds(300, 34, 80, 22);
            this.chkDateBetween.Text = TranslateHelper.Translate("Between");
            this.datDateFrom.SetBounds(384, 34, 160, 22);
            this.datDateTo.SetBounds(548, 34, 160, 22);
            this.chkDateOlderThan.SetBounds(300, 60, 130, 22);
            this.chkDateOlderThan.Text = TranslateHelper.Translate("Not Older Than");
            this.nudDateOlderThan.SetBounds(434, 60, 60, 22);
            this.nudDateOlderThan.Maximum = 100000;
            this.nudDateOlderThan.Value = 1;
            this.cmbDateOlderType.SetBounds(498, 60, 100, 22);
            this.chkArchive.SetBounds(8, 90, 100, 22);
            this.chkArchive.Text = TranslateHelper.Translate("Archive");
            this.chkCompressed.SetBounds(110, 90, 100, 22);
            this.chkCompressed.Text = TranslateHelper.Translate("Compressed");
            this.chkEncrypted.SetBounds(212, 90, 100, 22);
            this.chkEncrypted.Text = TranslateHelper.Translate("Encrypted");
            this.chkHidden.SetBounds(314, 90, 100, 22);
            this.chkHidden.Text = TranslateHelper.Translate("Hidden");
            this.chkReadOnly.SetBounds(416, 90, 100, 22);
            this.chkReadOnly.Text = TranslateHelper.Translate("Read Only");
            this.chkSystem.SetBounds(518, 90, 100, 22);
            this.chkSystem.Text = TranslateHelper.Translate("System");
            this.tpFilters.Controls.AddRange(new Control[] { this.chkSizeMinimum, this.nudSizeMinimum, this.cmbFileSizeMinimum, this.chkSizeMaximum, this.nudSizeMaximum, this.cmbFileSizeMaximum, this.cmbFileDate, this.chkDateBetween, this.datDateFrom, this.datDateTo, this.chkDateOlderThan, this.nudDateOlderThan, this.cmbDateOlderType, this.chkArchive, this.chkCompressed, this.chkEncrypted, this.chkHidden, this.chkReadOnly, this.chkSystem });
            //
            // tpBounds
            //
            this.tpBounds.Text = TranslateHelper.Translate("Match Filters");
            this.tpExcluded.Text = TranslateHelper.Translate("Excluded");
            this.lstExcludedFiles.SetBounds(8, 8, 380, 150);
            this.lstExcludedMatches.SetBounds(394, 8, 380, 150);
            this.btnExcludedRemove.SetBounds(780, 8, 90, 23);
            this.btnExcludedRemove.Text = TranslateHelper.Translate("Remove");
            this.tpExcluded.Controls.AddRange(new Control[] { this.lstExcludedFiles, this.lstExcludedMatches, this.btnExcludedRemove });
            this.tcOptions.TabPages.AddRange(new TabPage[] { this.tpPaths, this.tpFilePatterns, this.tpFilters, this.tpBounds, this.tpExcluded });
            this.tcOptions.Dock = DockStyle.Fill;
            this.lblSearchPosition.Dock = DockStyle.Right;
            this.lblSearchPosition.Width = 150;
            this.lblSearchPosition.TextAlign = ContentAlignment.MiddleCenter;
            //
            // tpFind
            //
            this.tpFind.Text = TranslateHelper.Translate("Find / Replace");
            this.chkUseTextFindReplace.SetBounds(8, 4, 250, 22);
            this.chkUseTextFindReplace.Text = TranslateHelper.Translate("Use Text Find and Replace");
            this.chkUseTextFindReplace.Checked = true;
            this.pnlFind.SetBounds(8, 28, 640, 110);
            this.pnlFind.FlowDirection = FlowDirection.TopDown;
            this.pnlFind.WrapContents = false;
            this.pnlFind.AutoScroll = true;
            this.btnFindAdd.SetBounds(656, 28, 90, 23);
            this.btnFindAdd.Text = TranslateHelper.Translate("Add");
            this.lblReplace.SetBounds(8, 144, 60, 22);
            this.lblReplace.Text = TranslateHelper.Translate("Replace");
            this.cmbActionType.SetBounds(70, 144, 150, 22);
            this.cmbActionType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.txtReplace.SetBounds(226, 144, 420, 22);
            this.btnReplaceFile.SetBounds(656, 144, 90, 23);
            this.btnReplaceFile.Text = TranslateHelper.Translate("File...");
            this.ReplaceBetweenControl.SetBounds(226, 144, 420, 50);
            this.ReplaceBetweenControl.Visible = false;
            this.ReplaceMatchGroup.SetBounds(226, 144, 420, 26);
            this.ReplaceMatchGroup.Visible = false;
            this.txtDelimiter.Width = 40;
            this.tpFind.AutoScroll = true;
            this.tpFind.Controls.AddRange(new Control[] { this.chkUseTextFindReplace, this.pnlFind, this.btnFindAdd, this.lblReplace, this.cmbActionType, this.txtReplace, this.btnReplaceFile, this.ReplaceBetweenControl, this.ReplaceMatchGroup });
            //
            // tpPairs
            //
            this.tpPairs.Text = TranslateHelper.Translate("Find / Replace Pairs");
            this.chkUsePairsFindReplace.SetBounds(8, 4, 250, 22);
            this.chkUsePairsFindReplace.Text = TranslateHelper.Translate("Use Find and Replace Pairs");
            this.dgPairs.SetBounds(8, 28, 640, 140);
            this.dgPairs.DataSource = this.dtPairs;
            this.btnImport.SetBounds(656, 28, 90, 23);
            this.btnImport.Text = TranslateHelper.Translate("Import...");
            this.tpPairs.AutoScroll = true;
            this.tpPairs.Controls.AddRange(new Control[] { this.chkUsePairsFindReplace, this.dgPairs, this.btnImport });
            //
            // tpResults
            //
            this.tpResults.Text = TranslateHelper.Translate("Results");
            this.lv0Results.Dock = DockStyle.Fill;
            this.lv0Results.View = View.Details;
            this.lv0Results.FullRowSelect = true;
            this.lv0Results.HideSelection = false;
            this.lv0Results.ContextMenuStrip = this.cmsResults;
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Name"), 150);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Path"), 250);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Found"), 60);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Size (KB)"), 70);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Date"), 130);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Type"), 100);
            this.lv0Results.Columns.Add(TranslateHelper.Translate("Attributes"), 80);
            this.lst0ResultDetails.Dock = DockStyle.Fill;
            this.lst0ResultDetails.SelectionMode = SelectionMode.MultiExtended;
            this.lst0ResultDetails.HorizontalScrollbar = true;
            this.lst0ResultDetails.ContextMenuStrip = this.cmsResultDetails;
            this.splitResults0.Dock = DockStyle.Fill;
            this.splitResults0.Panel1.Controls.Add(this.lv0Results);
            this.splitResults0.Panel2.Controls.Add(this.lst0ResultDetails);
            this.tpResults.Controls.Add(this.splitResults0);
            this.sortAscendingToolStripMenuItem.Text = TranslateHelper.Translate("Sort Ascending");
            this.sortDescendingToolStripMenuItem.Text = TranslateHelper.Translate("Sort Descending");
            this.excludeMatchToolStripMenuItem.Text = TranslateHelper.Translate("Exclude Match");
            this.cmsResultDetails.Items.AddRange(new ToolStripItem[] { this.sortAscendingToolStripMenuItem, this.sortDescendingToolStripMenuItem, this.excludeMatchToolStripMenuItem });
            this.excludeFileToolStripMenuItem.Text = TranslateHelper.Translate("Exclude File");
            this.cmsResults.Items.AddRange(new ToolStripItem[] { this.excludeFileToolStripMenuItem });
            //
            // tpResultsContext
            //
            this.tpResultsContext.Text = TranslateHelper.Translate("Results with Context");
            this.lv1ResultsContext.Dock = DockStyle.Fill;
            this.lv1ResultsContext.View = View.Details;
            this.lv1ResultsContext.FullRowSelect = true;
            this.lv1ResultsContext.HideSelection = false;
            this.lv1ResultsContext.ContextMenuStrip = this.cmsResults;
            this.lv1ResultsContext.Columns.Add(TranslateHelper.Translate("Name"), 150);
            this.lv1ResultsContext.Columns.Add(TranslateHelper.Translate("Path"), 250);
            this.lv1ResultsContext.Columns.Add(TranslateHelper.Translate("Found"), 60);
            this.lst1ResultsContext.Dock = DockStyle.Fill;
            this.lst1ResultsContext.SelectionMode = SelectionMode.MultiExtended;
            this.lst1ResultsContext.ContextMenuStrip = this.cmsResultDetails;
            this.splitResults1.Dock = DockStyle.Fill;
            this.splitResults1.Panel1.Controls.Add(this.lv1ResultsContext);
            this.splitResults1.Panel2.Controls.Add(this.lst1ResultsContext);
            this.tpResultsContext.Controls.Add(this.splitResults1);
            //
            // tcFind
            //
            this.tcFind.TabPages.AddRange(new TabPage[] { this.tpFind, this.tpPairs, this.tpResults, this.tpResultsContext });
            this.tcFind.Dock = DockStyle.Fill;
            this.lblEditorFilepath.Dock = DockStyle.Top;
            this.lblEditorFilepath.Height = 20;
            this.rtbResult.Dock = DockStyle.Fill;
            this.rtbResult.ReadOnly = true;
            this.rtbResult.HideSelection = false;
            this.splitResults.Dock = DockStyle.Fill;
            this.splitResults.Orientation = Orientation.Horizontal;
            this.splitResults.Panel1.Controls.Add(this.tcFind);
            this.splitResults.Panel2.Controls.Add(this.rtbResult);
            this.splitResults.Panel2.Controls.Add(this.lblEditorFilepath);
            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.Orientation = Orientation.Horizontal;
            this.splitMain.Panel1.Controls.Add(this.tcOptions);
            this.splitMain.Panel1.Controls.Add(this.lblSearchPosition);
            this.splitMain.Panel2.Controls.Add(this.splitResults);
            //
            // bwSearch
            //
            this.bwSearch.WorkerReportsProgress = true;
            this.bwSearch.WorkerSupportsCancellation = true;
            //
            // frmMain
            //
            this.ClientSize = new Size(1000, 740);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newProjectToolStripMenuItem;
        private ToolStripMenuItem openProjectToolStripMenuItem;
        private ToolStripMenuItem saveProjectToolStripMenuItem;
        private ToolStripMenuItem saveProjectAsToolStripMenuItem;
        public ToolStripMenuItem recentProjectsToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        public ToolStripMenuItem undoToolStripMenuItem2;
        private ToolStripMenuItem importPairsToolStripMenuItem;
        private ToolStripMenuItem externalEditToolStripMenuItem;
        public ToolStripMenuItem tiInsertRegExp;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        public ToolStripMenuItem showReplaceConfirmationWindowToolStripMenuItem;
        public ToolStripMenuItem showMessageOnSucessToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbFind;
        private ToolStripButton tsbReplace;
        private ToolStripButton tsbReplaceSelected;
        private ToolStripButton tsbAddPair;
        private ToolStripButton tsbRemovePair;
        private ToolStripButton tsbPreviousPair;
        private ToolStripButton tsbNextPair;
        private ToolStripButton tsbViewDetails;
        private ToolStripButton tsbExecuteProject;
        public ToolStripButton tsbCancel;
        public ToolStripProgressBar tsbProgress;
        private SplitContainer splitMain;
        public Label lblSearchPosition;
        private TabControl tcOptions;
        private TabPage tpPaths;
        private TabPage tpFilePatterns;
        private TabPage tpFilters;
        private TabPage tpBounds;
        private TabPage tpExcluded;
        public ListBox lstIncludePaths;
        public ListBox lstExcludePaths;
        private TextBox txtPath;
        private Button btnIncludeAdd;
        private Button btnIncludeBrowse;
        private Button btnIncludeRemove;
        private Button btnExcludeAdd;
        private Button btnExcludeBrowse;
        private Button btnExcludeRemove;
        public CheckBox chkSubdirectories;
        public NumericUpDown nudSubdirectoryDepth;
        private FlowLayoutPanel pnlFilePatterns;
        private Button btnFilesPatternIncAdd;
        public CheckBox chkSizeMinimum;
        public NumericUpDown nudSizeMinimum;
        public ComboBox cmbFileSizeMinimum;
        public CheckBox chkSizeMaximum;
        public NumericUpDown nudSizeMaximum;
        public ComboBox cmbFileSizeMaximum;
        public ComboBox cmbFileDate;
        public CheckBox chkDateBetween;
        public DateTimePicker datDateFrom;
        public DateTimePicker datDateTo;
        public CheckBox chkDateOlderThan;
        public NumericUpDown nudDateOlderThan;
        public ComboBox cmbDateOlderType;
        public CheckBox chkArchive;
        public CheckBox chkCompressed;
        public CheckBox chkEncrypted;
        public CheckBox chkHidden;
        public CheckBox chkReadOnly;
        public CheckBox chkSystem;
        public ListBox lstExcludedFiles;
        public ListBox lstExcludedMatches;
        private Button btnExcludedRemove;
        private SplitContainer splitResults;
        public TabControl tcFind;
        private TabPage tpFind;
        private TabPage tpPairs;
        private TabPage tpResults;
        private TabPage tpResultsContext;
        public CheckBox chkUseTextFindReplace;
        private FlowLayoutPanel pnlFind;
        private Button btnFindAdd;
        private Label lblReplace;
        public ComboBox cmbActionType;
        public TextBox txtReplace;
        private Button btnReplaceFile;
        public ReplaceBetweenControl ReplaceBetweenControl;
        public ReplaceMatchGroup ReplaceMatchGroup;
        private TextBox txtDelimiter;
        public CheckBox chkUsePairsFindReplace;
        private DataGridView dgPairs;
        private Button btnImport;
        private SplitContainer splitResults0;
        public CustomListView lv0Results;
        public CustomListbox lst0ResultDetails;
        private ContextMenuStrip cmsResultDetails;
        private ToolStripMenuItem sortAscendingToolStripMenuItem;
        private ToolStripMenuItem sortDescendingToolStripMenuItem;
        private ToolStripMenuItem excludeMatchToolStripMenuItem;
        private ContextMenuStrip cmsResults;
        private ToolStripMenuItem excludeFileToolStripMenuItem;
        private SplitContainer splitResults1;
        public CustomListView lv1ResultsContext;
        public CustomListboxMultiline lst1ResultsContext;
        public Label lblEditorFilepath;
        public CustomRichtextbox rtbResult;
        private FolderBrowserDialog folderBrowserDialog1;
        private System.ComponentModel.BackgroundWorker bwSearch;
    }
}
