/*
 * Keeps a project's list of search-and-replace pairs (SearchCriteria) and moves settings between
 * that list and the main form. The form's SearchItemIndex picks the current pair.
 * CurrentSearchCriteria, alSearchResultFiles, UpdateSearchCriteria and UpdateSearchPositionLabel
 * all read that index live. AddSearchToProject and UpdateSearchCriteria pull criteria out of the
 * form through GetSearchCriteria, and DisplayProject pushes a stored pair back into the form's
 * controls. ViewSearchDetails and GetSearchForString render a pair as translated text. The
 * constructor publishes itself in the static Instance, and most members reach frmMain.Instance
 * directly, so the form must exist before they are used.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace MultipleSearchReplace {
    class SearchProject {
        /// <summary>
        /// The project's pairs in order; positions here are the values
        /// frmMain.Instance.SearchItemIndex is expected to hold.
        /// </summary>
        public SearchCriteriaArrayList SearchItems = new SearchCriteriaArrayList();
        /// <summary>
        /// Reads the form's SearchItemIndex on every access, so it follows the form's selection and
        /// is only meaningful while that index is a valid position in SearchItems.
        /// </summary>
        public SearchCriteria CurrentSearchCriteria {
            get {
                return SearchItems[frmMain.Instance.SearchItemIndex];
            }
            set {
                SearchItems[frmMain.Instance.SearchItemIndex] = value;
            }
        }
        /// <summary>
        /// Shortcut to the result-file list of whichever pair is current; assigning replaces that
        /// pair's list only, leaving other pairs untouched.
        /// </summary>
        public System.Collections.ArrayList alSearchResultFiles {
            get {
                return CurrentSearchCriteria.SearchResultFiles;
            }
            set {
                CurrentSearchCriteria.SearchResultFiles = value;
            }
        }
        public bool ExecutingProject = false;
        public StringArrayList alSearchResultFilesFilePaths = new StringArrayList();

        /// <summary>
        /// The encoding is persisted as the string DefaultEncodingCodePage. The sentinel "System's
        /// Default" maps to Encoding.Default, and any other text is parsed as an integer code page,
        /// e.g. "65001" gives UTF-8. Text that is neither throws FormatException from int.Parse.
        /// </summary>
        public Encoding DefaultEncoding {
            get {
                if (DefaultEncodingCodePage == "System's Default") {
                    return Encoding.Default;
                } else {
                    return Encoding.GetEncoding(int.Parse(DefaultEncodingCodePage));
                }
            }
            // Writes the sentinel for Encoding.Default and the numeric code page as text
            // otherwise, so the getter can rebuild the value from the string.
            set {
                if (value == Encoding.Default) {
                    DefaultEncodingCodePage = "System's Default";
                } else {
                    DefaultEncodingCodePage = value.CodePage.ToString();
                }
            }
        }


        private System.Collections.ArrayList alRegexFilePattern = new System.Collections.ArrayList();
        private System.Collections.ArrayList alRegex = new System.Collections.ArrayList();
        public System.Collections.ArrayList alFiles = new System.Collections.ArrayList();
        public SearchResult SearchResult = null;

        private System.Collections.ArrayList alRegexMatchCollections = new System.Collections.ArrayList();
        private System.Collections.ArrayList alRegexMatchFiles = new System.Collections.ArrayList();

        public LastBackupStringArrayList LastBackupFiles = new LastBackupStringArrayList();
        public bool DefaultEncodingAutoDetect = true;
        /// <summary>
        /// Must hold either the sentinel text or an integer code page, because DefaultEncoding
        /// parses anything else as a number.
        /// </summary>
        public string DefaultEncodingCodePage = "System's Default";
        public bool UseApplicationDefaultEncoding = true;

        /// <summary>
        /// Publishes this object as Instance before anything else. A first empty pair is seeded,
        /// and the index reset to 0, only when the form already exists. A project built before the
        /// form therefore starts with no pairs, a case UpdateSearchCriteria guards against.
        /// </summary>
        public SearchProject() {
            SearchProject.Instance = this;
            if (frmMain.Instance != null) {
                if (SearchItems.Count == 0) {
                    SearchItems.Add(new SearchCriteria());
                    frmMain.Instance.SearchItemIndex = 0;
                }
            }
        }

        private string _Filepath = "";

        /// <summary>
        /// Setting the path also retitles the main form to the application title, " - " and the
        /// path, so frmMain.Instance must be non-null when this is assigned.
        /// </summary>
        public string Filepath {
            get {
                return _Filepath;
            }
            set {
                _Filepath = value;
                frmMain.Instance.Text = Module.ApplicationTitle + " - " + _Filepath;
            }
        }

        /// <summary>
        /// Takes a snapshot of the form's current settings, reduces its search terms to one fresh
        /// default term and appends it as a new pair. It then clears that pair's exclusion lists,
        /// selects it and refreshes the position label.
        /// </summary>
        public void AddSearchToProject() {
            SearchCriteria sc = frmMain.Instance.GetSearchCriteria();

            SearchTerm st = new SearchTerm();
            // Operation 0 is the one GetFindOperationAsString shows as "AND".
            st.operation = 0;
            sc.SearchTerms.Clear();
            sc.SearchTerms.Add(st);

            SearchItems.Add(sc);

            // These clears act on the object just added to SearchItems, so the stored pair starts
            // with no excluded files or matches.
            sc.ShortExcludedSearchResultMatches.Clear();
            sc.ShortExcludedSearchResultFiles.Clear();
            sc.ExcludedSearchResultMatches.Clear();
            sc.ExcludedSearchResultFiles.Clear();
            // The index moves to the new pair, the last one.
            frmMain.Instance.SearchItemIndex = SearchItems.Count - 1;
            this.UpdateSearchPositionLabel();
        }

        /// <summary>
        /// Only removes the entry; SearchItemIndex and the position label are not adjusted, so the
        /// caller has to keep the index inside the shrunken list before CurrentSearchCriteria or
        /// UpdateSearchCriteria runs again.
        /// </summary>
        public void RemoveSearchFromProject(int index) {
            SearchItems.RemoveAt(index);
        }

        /// <summary>
        /// Builds a multi-section, CRLF-separated report of one pair. Each section is preceded by
        /// an AddLine separator, which carries no line break, so every heading begins with "\r\n".
        /// Optional size, date and attribute lines appear only when their setting is active. index
        /// must be a valid position in SearchItems.
        /// </summary>
        public string ViewSearchDetails(int index) {
            SearchCriteria sc = SearchItems[index];
            string str = "";
            AddLine(ref str);

            str += "\r\n\r\n" + TranslateHelper.Translate("SEARCH AND REPLACE DETAILS") + "\r\n\r\n";
            AddLine(ref str);
            // The line breaks are part of the text passed to Translate here, unlike the other
            // headings, so the lookup key includes them.
            str += "\r\n" + TranslateHelper.Translate("Search For\r\n\r\n");
            for (int t=0; t < sc.SearchTerms.Count; t++) {
                str += GetFindOperationAsString(sc.SearchTerms[t].operation) + " " + sc.SearchTerms[t].value;
                // NEAR terms get a distance, a unit and the second term; e.g. value "foo",
                // near_val 5, near_type 1 and near_value "bar" append "foo 5 Words from bar" after
                // the operation label.
                if (sc.SearchTerms[t].operation == frmMain.CMB_INDEX_NEAR_FIND_OPERATION) {
                    str += " " + sc.SearchTerms[t].near_val.ToString() + " " + GetNearTypeAsString(sc.SearchTerms[t].near_type) + " from " + sc.SearchTerms[t].near_value;
                }
                str += "\r\n";
            }
            AddLine(ref str);
            str += "\r\n" + TranslateHelper.Translate("Search Options") + "\r\n\r\n";
            str += TranslateHelper.Translate("Replace Text : ") + sc.ReplaceText + "\r\n";
            str += TranslateHelper.Translate("Replace Action : ") + GetReplaceActionAsString(sc.ReplaceAction) + "\r\n";
            str += TranslateHelper.Translate("Use Regular Expression : ") + sc.chkRegularExpression.ToString() + "\r\n";
            str += TranslateHelper.Translate("Use Wildcards : ") + sc.chkWildcards.ToString() + "\r\n";
            str += TranslateHelper.Translate("Search in Microsoft Word Documents : ") + sc.chkMicrosoftWord.ToString() + "\r\n";
            str += TranslateHelper.Translate("Find Only : ") + sc.chkFindOnly.ToString() + "\r\n";
            str += TranslateHelper.Translate("Ignore Case : ") + sc.chkIgnoreCase.ToString() + "\r\n";
            str += TranslateHelper.Translate("Whole Word Only : ") + sc.chkWholeWord.ToString() + "\r\n";
            str += TranslateHelper.Translate("Search In Results : ") + sc.chkSearchInResultFilesOnly.ToString() + "\r\n";
            str += TranslateHelper.Translate("File Search : ") + sc.chkFilename.ToString() + "\r\n";
            str += TranslateHelper.Translate("Filenames for File Search : ") + sc.chkFilenameFile.ToString() + "\r\n";
            str += TranslateHelper.Translate("Directories for File Search : ") + sc.chkFilenameDirectory.ToString() + "\r\n";

            AddLine(ref str);
            str += "\r\n" + TranslateHelper.Translate("Include Paths") + "\r\n\r\n";
            for (int i = 0; i < sc.alSearchIncludePaths.Count; i++) {
                str += sc.alSearchIncludePaths[i].ToString() + "\r\n";
            }
            AddLine(ref str);
            str += "\r\n" + TranslateHelper.Translate("Exclude Paths") + "\r\n\r\n";
            for (int i = 0; i < sc.alSearchExcludePaths.Count; i++) {
                str += sc.alSearchExcludePaths[i].ToString() + "\r\n";
            }

            AddLine(ref str);
            str += "\r\n" + TranslateHelper.Translate("File Patterns") + "\r\n";
            for (int i = 0; i < sc.SearchFilePatterns.Count; i++) {
                str += GetFilePatternOperationAsString(sc.SearchFilePatterns[i].operation) + " " + sc.SearchFilePatterns[i].value + "\r\n";
            }
            AddLine(ref str);

            str += "\r\n" + TranslateHelper.Translate("File Options") + "\r\n";
            str += TranslateHelper.Translate("Retain File Timestamp : ") + sc.RetainModifiedTimestampOnReplace.ToString() + "\r\n";
            // Size limits are listed only when their check box was Checked; the unit index maps 0
            // to KB and 1 to MB.
            if (sc.chkSizeMinimum == CheckState.Checked) {
                str += TranslateHelper.Translate("File Minimum Size : ") + sc.nudSizeMinimum.ToString() + " " + GetMaxMinFileSizeAsString(sc.cmbFileSizeMinimum) + "\r\n";
            }
            if (sc.chkSizeMaximum == CheckState.Checked) {
                str += TranslateHelper.Translate("File Maximum Size : ") + sc.nudSizeMaximum.ToString() + " " + GetMaxMinFileSizeAsString(sc.cmbFileSizeMaximum) + "\r\n";
            }
            // The date-type label comes from the live form combo's item at the stored index, not
            // from the pair, so it reflects whatever items the form currently holds.
            if (sc.chkDateBetween == CheckState.Checked) {
                str += "\r\n" + frmMain.Instance.cmbFileDate.Items[sc.cmbFileDate].ToString() + " " + sc.datDateFrom.ToString() + " " + TranslateHelper.Translate("and") + " " + sc.datDateTo.ToString() + "\r\n";
            }
            if (sc.chkDateOlderThan == CheckState.Checked) {
                str += "\r\n" + frmMain.Instance.cmbFileDate.Items[sc.cmbFileDate].ToString() + " " + TranslateHelper.Translate("not older than") + " " + sc.nudDateOlderThan.ToString() + " " + frmMain.Instance.cmbDateOlderType.Items[sc.cmbDateOlderType].ToString() + "\r\n";
            }

            AddLine(ref str);
            str += "\r\n" + TranslateHelper.Translate("File Attributes") + "\r\n";
            // Indeterminate means the attribute is not filtered on and is omitted; Checked or
            // Unchecked is printed as the boolean from CheckStateToBool.
            if (sc.chkArchive != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("Archive") + " " + FileListHelper.CheckStateToBool(sc.chkArchive).ToString() + "\r\n";
            }
            if (sc.chkCompressed != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("Compressed") + " " + FileListHelper.CheckStateToBool(sc.chkCompressed).ToString() + "\r\n";
            }
            if (sc.chkEncrypted != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("Encrypted") + " " + FileListHelper.CheckStateToBool(sc.chkEncrypted).ToString() + "\r\n";
            }
            if (sc.chkHidden != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("Hidden") + " " + FileListHelper.CheckStateToBool(sc.chkHidden).ToString() + "\r\n";
            }
            if (sc.chkReadOnly != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("Read Only") + " " + FileListHelper.CheckStateToBool(sc.chkReadOnly).ToString() + "\r\n";
            }
            if (sc.chkSystem != CheckState.Indeterminate) {
                str += TranslateHelper.Translate("System") + " " + FileListHelper.CheckStateToBool(sc.chkSystem).ToString() + "\r\n";
            }
            return str;
        }

        /// <summary>
        /// Maps a find-operation index to its translated label; an unknown index yields an empty
        /// string instead of failing.
        /// </summary>
        private string GetFindOperationAsString(int ind) {
            if (ind == 0) return TranslateHelper.Translate("AND");
            if (ind == 1) return TranslateHelper.Translate("OR");
            if (ind == 2) return TranslateHelper.Translate("AND NOT");
            if (ind == 3) return TranslateHelper.Translate("OR NOT (XOR)");
            if (ind == 4) return TranslateHelper.Translate("NEAR");
            return "";
        }
        /// <summary>
        /// Unit for the NEAR distance: 0 characters, 1 words, 2 lines; anything else gives an empty
        /// string.
        /// </summary>
        private string GetNearTypeAsString(int ind) {
            if (ind == 0) return TranslateHelper.Translate("Chars");
            if (ind == 1) return TranslateHelper.Translate("Words");
            if (ind == 2) return TranslateHelper.Translate("Lines");
            return "";
        }
        /// <summary>
        /// Replace-action index to translated label, 0 through 6; other values give an empty
        /// string.
        /// </summary>
        public string GetReplaceActionAsString(int ind) {
            if (ind == 0) return TranslateHelper.Translate("None");
            if (ind == 1) return TranslateHelper.Translate("Replace");
            if (ind == 2) return TranslateHelper.Translate("Insert Before");
            if (ind == 3) return TranslateHelper.Translate("Insert After");
            if (ind == 4) return TranslateHelper.Translate("Delete");
            if (ind == 5) return TranslateHelper.Translate("Delete Line");
            if (ind == 6) return TranslateHelper.Translate("Clear");
            return "";
        }
        /// <summary>
        /// Size units are returned untranslated.
        /// </summary>
        private string GetMaxMinFileSizeAsString(int ind) {
            if (ind == 0) return "KB";
            if (ind == 1) return "MB";
            return "";
        }
        /// <summary>
        /// The first four labels match the find operations; indexes 4 to 6 are the name-matching
        /// modes.
        /// </summary>
        private string GetFilePatternOperationAsString(int ind) {
            if (ind == 0) return TranslateHelper.Translate("AND");
            if (ind == 1) return TranslateHelper.Translate("OR");
            if (ind == 2) return TranslateHelper.Translate("AND NOT");
            if (ind == 3) return TranslateHelper.Translate("OR NOT (XOR)");
            if (ind == 4) return TranslateHelper.Translate("Begins with");
            if (ind == 5) return TranslateHelper.Translate("Contains");
            if (ind == 6) return TranslateHelper.Translate("Ends with");
            return "";
        }
        private string GetFileDateTypeAsString(int ind) {
            return frmMain.Instance.cmbFileDate.Items[ind].ToString();
        }
        /// <summary>
        /// Appends a fixed row of dashes with no line break; the caller supplies the following
        /// "\r\n".
        /// </summary>
        private void AddLine(ref string str) {
            str += "---------------------------------------------------------------------------";
        }
        /// <summary>
        /// Single-line summary of a pair's search terms, built like the term list in
        /// ViewSearchDetails but joined with " | ". E.g. terms AND foo and OR bar give "AND foo |
        /// OR bar". A pair with no terms yields "".
        /// </summary>
        public string GetSearchForString(int index) {
            SearchCriteria sc = SearchItems[index];
            string str = "";
            for (int t = 0; t < sc.SearchTerms.Count; t++) {
                str += GetFindOperationAsString(sc.SearchTerms[t].operation) + " " + sc.SearchTerms[t].value;
                if (sc.SearchTerms[t].operation == frmMain.CMB_INDEX_NEAR_FIND_OPERATION) {
                    str += " " + sc.SearchTerms[t].near_val.ToString() + " " + GetNearTypeAsString(sc.SearchTerms[t].near_type) + " from " + sc.SearchTerms[t].near_value;
                }
                str += " | ";
            }
            // Drops the separator left after the last term.
            if (str.EndsWith(" | ")) {
                str = str.Substring(0, str.Length - " | ".Length);
            }
            return str;
        }
        /// <summary>
        /// copy a retrieved project settings into running ui
        /// </summary>
        public void DisplayProject() {
            // An index past the end returns quietly and leaves the form unchanged.
            if (frmMain.Instance.SearchItemIndex >= SearchItems.Count) return;

            SearchCriteria sc = SearchItems[frmMain.Instance.SearchItemIndex];
            this.DisplayProject(sc);
        }

        /// <summary>
        /// Resets the form with btnClear_Click, then fills lists, check boxes, combos and numeric
        /// boxes from sc, rebuilds the dynamic pattern and term rows, and restores exclusions,
        /// results, position fields and the find/replace table. The clear must come first because
        /// the list and table loops only add.
        /// </summary>
        public void DisplayProject(SearchCriteria sc) {
            frmMain.Instance.btnClear_Click(null, null);
            frmMain.Instance.selFind = 0;
            for (int i = 0; i < sc.alSearchExcludePaths.Count; i++) {
                frmMain.Instance.lstExcludePaths.Items.Add(sc.alSearchExcludePaths[i].ToString());
            }
            for (int i = 0; i < sc.alSearchIncludePaths.Count; i++) {
                frmMain.Instance.lstIncludePaths.Items.Add(sc.alSearchIncludePaths[i].ToString());
            }
            frmMain.Instance.chkSingleLine.Checked = sc.chkSingleLine;
            frmMain.Instance.chkDelimiter.Checked = sc.chkDelimiter;
            // Several options exist as two controls, one with a "2" suffix, and both receive the
            // same stored value.
            frmMain.Instance.chkSingleLine2.Checked = sc.chkSingleLine;
            frmMain.Instance.chkDelimiter2.Checked = sc.chkDelimiter;
            frmMain.Instance.chkArchive.CheckState = sc.chkArchive;
            frmMain.Instance.chkCompressed.CheckState = sc.chkCompressed;
            frmMain.Instance.chkEncrypted.CheckState = sc.chkEncrypted;
            frmMain.Instance.chkSystem.CheckState = sc.chkSystem;
            frmMain.Instance.chkReadOnly.CheckState = sc.chkReadOnly;
            frmMain.Instance.chkHidden.CheckState = sc.chkHidden;
            frmMain.Instance.chkIgnoreCase.Checked = sc.chkIgnoreCase;
            frmMain.Instance.chkIgnoreCase2.Checked = sc.chkIgnoreCase;
            frmMain.Instance.chkRegexp.Checked = sc.chkRegularExpression;
            frmMain.Instance.chkRegExp2.Checked = sc.chkRegularExpression;
            frmMain.Instance.chkSearchInResults.Checked = sc.chkSearchInResultFilesOnly;
            frmMain.Instance.chkSearchInResults2.Checked = sc.chkSearchInResultFilesOnly;
            frmMain.Instance.chkSizeMaximum.CheckState = sc.chkSizeMaximum;
            frmMain.Instance.chkSizeMinimum.CheckState = sc.chkSizeMinimum;
            frmMain.Instance.chkSubdirectories.Checked = sc.chkSubdirectories;
            // NumericUpDown.Value and ComboBox.SelectedIndex throw ArgumentOutOfRangeException for
            // stored values outside the control's range or item count, which stops the display
            // part way through.
            frmMain.Instance.nudSubdirectoryDepth.Value = sc.subDirectoryDepth;
            frmMain.Instance.chkWholeWord.Checked = sc.chkWholeWord;
            frmMain.Instance.chkWholeWord2.Checked = sc.chkWholeWord;
            frmMain.Instance.chkWildcards.Checked = sc.chkWildcards;
            frmMain.Instance.chkWildcards2.Checked = sc.chkWildcards;
            frmMain.Instance.chkMicrosoftWord.Checked = sc.chkMicrosoftWord;
            frmMain.Instance.chkMicrosoftWord2.Checked = sc.chkMicrosoftWord;
            frmMain.Instance.chkFindOnly.Checked = sc.chkFindOnly;
            frmMain.Instance.chkFindOnly2.Checked = sc.chkFindOnly;
            frmMain.Instance.chkArchives.Checked = sc.chkArchives;
            frmMain.Instance.chkArchives2.Checked = sc.chkArchives;
            frmMain.Instance.chkBinary.Checked = sc.chkBinary;
            frmMain.Instance.chkBinary2.Checked = sc.chkBinary;
            frmMain.Instance.cmbDateOlderType.SelectedIndex = sc.cmbDateOlderType;
            frmMain.Instance.cmbFileDate.SelectedIndex = sc.cmbFileDate;
            frmMain.Instance.cmbFileSizeMaximum.SelectedIndex = sc.cmbFileSizeMaximum;
            frmMain.Instance.cmbFileSizeMinimum.SelectedIndex = sc.cmbFileSizeMinimum;
            frmMain.Instance.datDateFrom.Value = sc.datDateFrom;
            frmMain.Instance.datDateTo.Value = sc.datDateTo;
            frmMain.Instance.nudDateOlderThan.Value = sc.nudDateOlderThan;
            frmMain.Instance.nudSizeMaximum.Value = sc.nudSizeMaximum;
            frmMain.Instance.nudSizeMinimum.Value = sc.nudSizeMinimum;
            frmMain.Instance.cmbActionType.SelectedIndex = sc.ReplaceAction;
            frmMain.Instance.txtReplace.Text = sc.ReplaceText;
            frmMain.Instance.chkRetainTimestamp.Checked = sc.RetainModifiedTimestampOnReplace;
            frmMain.Instance.chkFilenameSearch.Checked = sc.chkFilename;
            frmMain.Instance.chkFilenameSearch2.Checked = sc.chkFilename;
            frmMain.Instance.chkFilenameFile.Checked = sc.chkFilenameFile;
            frmMain.Instance.chkFilenameDirectory.Checked = sc.chkFilenameDirectory;
            frmMain.Instance.chkDateBetween.CheckState = sc.chkDateBetween;
            frmMain.Instance.chkDateOlderThan.CheckState = sc.chkDateOlderThan;
            // Starts at 1 because the next loop writes row 0 without adding it, so one pattern row
            // is expected to exist already; e.g. 3 patterns need 2 added rows.
            for (int i = 1; i < sc.SearchFilePatterns.Count; i++) {
                frmMain.Instance.btnFilesPatternIncAdd_Click(null, null);
            }
            for (int i = 0; i < sc.SearchFilePatterns.Count; i++) {
                // Each row is a set of parallel control lists on the form, indexed by the same i.
                ComboBox c = (ComboBox)frmMain.Instance.alFilePatternsComboOperation[i];
                c.SelectedIndex = sc.SearchFilePatterns[i].operation;
                c = (ComboBox)frmMain.Instance.alFilePatternsComboText[i];
                c.Text = sc.SearchFilePatterns[i].value;
            }
            // Same row-count rule as for file patterns: one term row is expected to be present, so
            // Count - 1 are added.
            for (int i = 1; i < sc.SearchTerms.Count; i++) {
                frmMain.Instance.btnFindAdd_Click(null, null);
            }
            for (int i = 0; i < sc.SearchTerms.Count; i++) {
                ComboBox c = (ComboBox)frmMain.Instance.alFindNearType[i];
                c.SelectedIndex = sc.SearchTerms[i].near_type;
                TextBox t = (TextBox)frmMain.Instance.alFindNearVal[i];
                t.Text = sc.SearchTerms[i].near_val.ToString();
                c = (ComboBox)frmMain.Instance.alFindNearValue[i];
                // The term text is written both to the near-value combo and to the plain text box
                // of the same row.
                c.Text = sc.SearchTerms[i].value;
                c = (ComboBox)frmMain.Instance.alFindNearValue2[i];
                c.Text = sc.SearchTerms[i].near_value;
                t = (TextBox)frmMain.Instance.alFindTxt[i];
                t.Text = sc.SearchTerms[i].value;
                c = (ComboBox)frmMain.Instance.alFindOperation[i];
                c.SelectedIndex = sc.SearchTerms[i].operation;
                t = (TextBox)frmMain.Instance.alFindBetweenFrom[i];
                t.Text = sc.SearchTerms[i].betweenBefore;
                t = (TextBox)frmMain.Instance.alFindBetweenTo[i];
                t.Text = sc.SearchTerms[i].betweenAfter;
                CheckBox chk = (CheckBox)frmMain.Instance.alFindBetweenChk[i];
                chk.Checked = sc.SearchTerms[i].betweenSelectBeforeAfter;
                // By this point c refers to the row's operation combo, since it was reassigned
                // just above, so the handler reacts to the operation that was just restored.
                frmMain.Instance.cmbFindOperation_SelectedIndexChanged(c, null);
            }

            // The short exclusion lists feed the visible exclusion lists, and each stored result
            // file is handed to AddMatchToResult.
            for (int i = 0; i < sc.ShortExcludedSearchResultFiles.Count; i++) {
                frmMain.Instance.lstExcludedFiles.Items.Add(sc.ShortExcludedSearchResultFiles[i]);
            }
            for (int i = 0; i < sc.ShortExcludedSearchResultMatches.Count; i++) {
                frmMain.Instance.lstExcludedMatches.Items.Add(sc.ShortExcludedSearchResultMatches[i].description);
            }
            for (int i = 0; i < sc.SearchResultFiles.Count; i++) {
                SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                frmMain.Instance.AddMatchToResult(srf);
            }

            // Combo selections for the position filters, each pair of fields having two combos.
            frmMain.Instance.cmbCharIndex1.SelectedIndex = sc.CMB_CHAR_INDEX1;
            frmMain.Instance.cmbCharIndex2.SelectedIndex = sc.CMB_CHAR_INDEX2;
            frmMain.Instance.cmbFileCharIndex1.SelectedIndex = sc.CMB_FILE_CHAR_INDEX1;
            frmMain.Instance.cmbFileCharIndex2.SelectedIndex = sc.CMB_FILE_CHAR_INDEX2;
            frmMain.Instance.cmbMatchCount1.SelectedIndex = sc.CMB_MATCH_COUNT1;
            frmMain.Instance.cmbMatchCount2.SelectedIndex = sc.CMB_MATCH_COUNT2;
            frmMain.Instance.cmbPageNumber1.SelectedIndex = sc.CMB_PAGE_NUMBER1;
            frmMain.Instance.cmbPageNumber2.SelectedIndex = sc.CMB_PAGE_NUMBER2;
            frmMain.Instance.cmbLineNumber1.SelectedIndex = sc.CMB_LINE_NUMBER1;
            frmMain.Instance.cmbLineNumber2.SelectedIndex = sc.CMB_LINE_NUMBER2;
            frmMain.Instance.cmbMatchIndex1.SelectedIndex = sc.CMB_MATCH_INDEX1;
            frmMain.Instance.cmbMatchIndex2.SelectedIndex = sc.CMB_MATCH_INDEX2;
            frmMain.Instance.cmbMatchIndexAll1.SelectedIndex = sc.CMB_MATCH_INDEX_ALL1;
            frmMain.Instance.cmbMatchIndexAll2.SelectedIndex = sc.CMB_MATCH_INDEX_ALL2;

            // Numbers are written as text first; -1 marks an unset field and is blanked below,
            // e.g. LINE_NUMBER1 = -1 first shows "-1", then "".
            frmMain.Instance.txtCharIndex1.Text = sc.CHAR_INDEX1.ToString();
            frmMain.Instance.txtCharIndex2.Text = sc.CHAR_INDEX2.ToString();
            frmMain.Instance.txtFileCharIndex1.Text = sc.FILE_CHAR_INDEX1.ToString();
            frmMain.Instance.txtFileCharIndex2.Text = sc.FILE_CHAR_INDEX2.ToString();
            frmMain.Instance.txtLineNumber1.Text = sc.LINE_NUMBER1.ToString();
            frmMain.Instance.txtLineNumber2.Text = sc.LINE_NUMBER2.ToString();
            frmMain.Instance.txtMatchIndex1.Text = sc.MATCH_INDEX1.ToString();
            frmMain.Instance.txtMatchIndex2.Text = sc.MATCH_INDEX2.ToString();
            frmMain.Instance.txtMatchIndexAll1.Text = sc.MATCH_INDEX_ALL1.ToString();
            frmMain.Instance.txtMatchIndexAll2.Text = sc.MATCH_INDEX_ALL2.ToString();
            frmMain.Instance.txtMatchCount1.Text = sc.MATCH_COUNT1.ToString();
            frmMain.Instance.txtMatchCount2.Text = sc.MATCH_COUNT2.ToString();
            frmMain.Instance.txtPageNumber1.Text = sc.PAGE_NUMBER1.ToString();
            frmMain.Instance.txtPageNumber2.Text = sc.PAGE_NUMBER2.ToString();

            if (sc.CHAR_INDEX1 == -1){
                frmMain.Instance.txtCharIndex1.Text = "";
            }
            if (sc.CHAR_INDEX2 == -1) {
                frmMain.Instance.txtCharIndex2.Text = "";
            }
            if (sc.FILE_CHAR_INDEX1 == -1) {
                frmMain.Instance.txtFileCharIndex1.Text = "";
            }
            if (sc.FILE_CHAR_INDEX2 == -1) {
                frmMain.Instance.txtFileCharIndex2.Text = "";
            }
            if (sc.LINE_NUMBER1 == -1) {
                frmMain.Instance.txtLineNumber1.Text = "";
            }
            if (sc.LINE_NUMBER2 == -1) {
                frmMain.Instance.txtLineNumber2.Text = "";
            }
            if (sc.MATCH_INDEX1 == -1) {
                frmMain.Instance.txtMatchIndex1.Text = "";
            }
            if (sc.MATCH_INDEX2 == -1) {
                frmMain.Instance.txtMatchIndex2.Text = "";
            }
            if (sc.MATCH_INDEX_ALL1 == -1) {
                frmMain.Instance.txtMatchIndexAll1.Text = "";
            }
            if (sc.MATCH_INDEX_ALL2 == -1) {
                frmMain.Instance.txtMatchIndexAll2.Text = "";
            }
            if (sc.MATCH_COUNT1 == -1) {
                frmMain.Instance.txtMatchCount1.Text = "";
            }
            if (sc.MATCH_COUNT2 == -1) {
                frmMain.Instance.txtMatchCount2.Text = "";
            }
            if (sc.PAGE_NUMBER1 == -1) {
                frmMain.Instance.txtPageNumber1.Text = "";
            }
            if (sc.PAGE_NUMBER2 == -1) {
                frmMain.Instance.txtPageNumber2.Text = "";
            }
            // Refreshes the form's find-tab state and the pair counter after all fields are set.
            frmMain.Instance.tcFind_SelectedIndexChanged(null, null);
            UpdateSearchPositionLabel();
            // The form's table is emptied first so showing a pair twice does not duplicate rows.
            // Each row is copied field by field, and a "change" value that is not an integer
            // throws FormatException from int.Parse.
            frmMain.Instance.dtPairs.Rows.Clear();
            for (int i = 0; i < sc.dtPairs.Rows.Count; i++) {
                DataRow dr = frmMain.Instance.dtPairs.NewRow();
                dr["find"] = sc.dtPairs.Rows[i]["find"].ToString();
                dr["replace"] = sc.dtPairs.Rows[i]["replace"].ToString();
                dr["change"] = int.Parse(sc.dtPairs.Rows[i]["change"].ToString());
                frmMain.Instance.dtPairs.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Shows a 1-based position, e.g. SearchItemIndex 0 with 3 pairs gives "1 / 3"; the count
        /// is read through the static Instance rather than this object.
        /// </summary>
        public void UpdateSearchPositionLabel() {
            int idx = frmMain.Instance.SearchItemIndex + 1;
            frmMain.Instance.lblSearchPosition.Text = TranslateHelper.Translate("Search and Replace Pair") +"\n" + idx.ToString() + " / " + SearchProject.Instance.SearchItems.Count.ToString();
        }
        /// <summary>
        /// Replaces the selected slot with a fresh snapshot from the form; with no pairs there is
        /// no slot, so it does nothing.
        /// </summary>
        public void UpdateSearchCriteria() {
            if (SearchItems.Count == 0) return;
            SearchItems[frmMain.Instance.SearchItemIndex] = frmMain.Instance.GetSearchCriteria();
        }

        /// <summary>
        /// Set by each constructor call, so it refers to the most recently created project.
        /// </summary>
        public static SearchProject Instance = null;
    }
}
