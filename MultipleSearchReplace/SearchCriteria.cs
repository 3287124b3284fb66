/*
 * Holds the settings of one search-and-replace run as public fields with starting values, so
 * callers can fill it in and read it back later. Most bool, int and CheckState fields carry the
 * state of a checkbox, combo box or numeric box from Windows Forms. The constructor gives dtPairs
 * its find, replace and change columns, so the table has no columns until construction finishes.
 * The class also carries result and exclusion lists whose types are defined in SearchResult.cs.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	public class SearchCriteria
	{
		public SearchTerms SearchTerms = new SearchTerms();

		/// <summary>
		/// Gets its columns only in the constructor below, so rows cannot be added to a table built
		/// some other way.
		/// </summary>
		public System.Data.DataTable dtPairs = new System.Data.DataTable("table");

		public bool UsePairsFindAndReplace = false;

		public string ReplaceText = "";

		public SearchFilePatterns SearchFilePatterns = new SearchFilePatterns();

		public ArrayList alSearchIncludePaths = new ArrayList();

		public ArrayList alSearchExcludePaths = new ArrayList();

		/// <summary>
		/// The date and size filters start Unchecked, and their combo fields start at 0.
		/// </summary>
		public CheckState chkDateBetween = CheckState.Unchecked;

		public int cmbFileDate = 0;

		public int cmbDateOlderType = 0;

		public DateTime datDateFrom = DateTime.Now;

		public DateTime datDateTo = DateTime.Now;

		public CheckState chkDateOlderThan = CheckState.Unchecked;

		public int nudDateOlderThan = 1;

		public CheckState chkSizeMaximum = CheckState.Unchecked;

		public int cmbFileSizeMaximum = 0;

		public int nudSizeMaximum = 100;

		public CheckState chkSizeMinimum = CheckState.Unchecked;

		public int cmbFileSizeMinimum = 0;

		public int nudSizeMinimum = 100;

		/// <summary>
		/// These attribute filters start Indeterminate, the third CheckState value, unlike the
		/// Unchecked date and size filters above.
		/// </summary>
		public CheckState chkArchive = CheckState.Indeterminate;

		public CheckState chkCompressed = CheckState.Indeterminate;

		public CheckState chkEncrypted = CheckState.Indeterminate;

		public CheckState chkHidden = CheckState.Indeterminate;

		public CheckState chkReadOnly = CheckState.Indeterminate;

		public CheckState chkSystem = CheckState.Indeterminate;

		public bool chkSubdirectories = true;

		public int subDirectoryDepth = 0;

		public bool chkSearchInResultFilesOnly = false;

		/// <summary>
		/// The sort selectors start at -1, not at 0 like the filter combo fields above.
		/// </summary>
		public int cmbTextOutputSortFilename = -1;

		public int cmbTextOutputSortMatches = -1;

		public bool chkWholeWord = false;

		public bool chkIgnoreCase = false;

		public bool chkRegularExpression = false;

		public bool chkWildcards = false;

		public bool chkMicrosoftWord = true;

		public bool chkArchives = false;

		public bool chkBinary = false;

		public bool chkFindOnly = false;

		public bool chkFilename = false;

		public bool chkFilenameFile = true;

		public bool chkFilenameDirectory = true;

		public bool chkSingleLine = false;

		public bool chkDelimiter = false;

		public string Delimiter = "";

		public bool RetainModifiedTimestampOnReplace = false;

		public int ReplaceAction = 1;

		/// <summary>
		/// An untyped ArrayList, so the compiler does not check what is stored in it.
		/// </summary>
		public ArrayList SearchResultFiles = new ArrayList();

		/// <summary>
		/// Exclusions are kept in two forms: full file and match objects, and the Short lists that
		/// hold only path strings and ShortExcludedSearchResultMatch records keyed by path, spos
		/// and value.
		/// </summary>
		public SearchResultFileCollection ExcludedSearchResultFiles = new SearchResultFileCollection();

		public SearchResultMatchCollection ExcludedSearchResultMatches = new SearchResultMatchCollection();

		public StringArrayList ShortExcludedSearchResultFiles = new StringArrayList();

		public ShortExcludedSearchResultMatchCollection ShortExcludedSearchResultMatches = new ShortExcludedSearchResultMatchCollection();

		/// <summary>
		/// The int fields from here down come in numbered pairs, each with a CMB_ twin, and all
		/// start at -1.
		/// </summary>
		public int MATCH_COUNT1 = -1;

		public int MATCH_COUNT2 = -1;

		public int CMB_MATCH_COUNT1 = -1;

		public int CMB_MATCH_COUNT2 = -1;

		public int LINE_NUMBER1 = -1;

		public int LINE_NUMBER2 = -1;

		public int CMB_LINE_NUMBER1 = -1;

		public int CMB_LINE_NUMBER2 = -1;

		public int MATCH_INDEX1 = -1;

		public int MATCH_INDEX2 = -1;

		public int CMB_MATCH_INDEX1 = -1;

		public int CMB_MATCH_INDEX2 = -1;

		public int MATCH_INDEX_ALL1 = -1;

		public int MATCH_INDEX_ALL2 = -1;

		public int CMB_MATCH_INDEX_ALL1 = -1;

		public int CMB_MATCH_INDEX_ALL2 = -1;

		public int CHAR_INDEX1 = -1;

		public int CHAR_INDEX2 = -1;

		public int CMB_CHAR_INDEX1 = -1;

		public int CMB_CHAR_INDEX2 = -1;

		public int FILE_CHAR_INDEX1 = -1;

		public int FILE_CHAR_INDEX2 = -1;

		public int CMB_FILE_CHAR_INDEX1 = -1;

		public int CMB_FILE_CHAR_INDEX2 = -1;

		public int PAGE_NUMBER1 = -1;

		public int PAGE_NUMBER2 = -1;

		public int CMB_PAGE_NUMBER1 = -1;

		public int CMB_PAGE_NUMBER2 = -1;

		public SearchCriteria()
		{
			// Columns are added in the order find, replace, change, so ordinals 0, 1 and 2 refer
			// to them in that order.
			this.dtPairs.Columns.Add("find", typeof(string));
			this.dtPairs.Columns.Add("replace", typeof(string));
			this.dtPairs.Columns.Add("change", typeof(int));
		}
	}
}
