using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Xml;
namespace MultipleSearchReplace
{
	/// <summary>
	/// Writes the search project to XML and reads it back. Element and attribute names in
	/// SaveProject must match those looked up in LoadProject.
	/// </summary>
	internal class SearchProjectFileHelper
	{
		/// <summary>
		/// UpdateSearchCriteria runs first so edits still held in the form's controls are in
		/// SearchItems before they are written.
		/// </summary>
		public static void SaveProject(string filepath)
		{
			// MakeSureTextBoxesMatch
			SearchProject.Instance.UpdateSearchCriteria();

			// Create the XML Document
			XmlHelper xh = new XmlHelper();
			xh.doc = new System.Xml.XmlDocument();

			// Create the root node and add it to the document
			System.Xml.XmlElement root = xh.doc.CreateElement("SearchProject");
			// LoadProject only tests that a Version attribute exists, not its value. Every file
			// written here therefore skips the operation swap on load.
			xh.AddAttributeToElement(root, "Version", "1.6");
			xh.doc.AppendChild(root);

			// Default Encoding
			System.Xml.XmlElement default_encoding = xh.AddChildToElement(root, "DefaultEncoding", "");
			// LoadProject passes this text to int.Parse unless it equals "System's Default".
			xh.AddAttributeToElement(default_encoding, "CodePage", SearchProject.Instance.DefaultEncodingCodePage);
			xh.AddAttributeToElement(default_encoding, "AutoDetect", SearchProject.Instance.DefaultEncodingAutoDetect.ToString());
			xh.AddAttributeToElement(default_encoding, "UseApplicationSettings", SearchProject.Instance.UseApplicationDefaultEncoding.ToString());

			DataSet ds = new DataSet();
			// A DataTable can belong to only one DataSet, so a copy is added instead of the form's
			// own table.
			ds.Tables.Add(frmMain.Instance.dtPairs.Copy());
			// The pairs XML is stored as escaped element text and read back through InnerText.
			xh.AddChildToElement(root, "SearchPairsDataSet", ds.GetXml());

			// Written once on the root, but LoadProject copies it into every search item.
			xh.AddAttributeToElement(root, "UsePairsFindAndReplace", frmMain.Instance.chkUsePairsFindReplace.Checked.ToString());

			// Now that we have the root node, add children nodes to it
			// loop through all of our SearchCriteria objects
			for (int j = 0; j < SearchProject.Instance.SearchItems.Count; j++)
			{
				SearchCriteria searchCriteria = SearchProject.Instance.SearchItems[j];
				System.Xml.XmlElement search_item = xh.AddChildToElement(root, "SearchItem", "");

				// Search Terms
				System.Xml.XmlElement search_terms = xh.AddChildToElement(search_item, "SearchTerms", "");
				for (int i = 0; i < searchCriteria.SearchTerms.Count; i++)
				{
					System.Xml.XmlElement searchterm = xh.AddChildToElement(search_terms, "SearchTerm", searchCriteria.SearchTerms[i].value);
					xh.AddAttributeToElement(searchterm, "Operation", searchCriteria.SearchTerms[i].operation.ToString());
					xh.AddAttributeToElement(searchterm, "NearType", searchCriteria.SearchTerms[i].near_type.ToString());
					xh.AddAttributeToElement(searchterm, "NearVal", searchCriteria.SearchTerms[i].near_val.ToString());
					// NearVal is written as a number and NearValue as text. LoadProject int-parses
					// NearVal but keeps NearValue as text.
					xh.AddAttributeToElement(searchterm, "NearValue", searchCriteria.SearchTerms[i].near_value);
					xh.AddAttributeToElement(searchterm, "BetweenBefore", searchCriteria.SearchTerms[i].betweenBefore);
					xh.AddAttributeToElement(searchterm, "BetweenAfter", searchCriteria.SearchTerms[i].betweenAfter);
				}
				xh.AddChildToElement(search_item, "ReplaceText", searchCriteria.ReplaceText);
				xh.AddChildToElement(search_item, "ReplaceAction", searchCriteria.ReplaceAction.ToString());
				xh.AddChildToElement(search_item, "UseRegExp", searchCriteria.chkRegularExpression.ToString());
				xh.AddChildToElement(search_item, "UseWildcards", searchCriteria.chkWildcards.ToString());
				xh.AddChildToElement(search_item, "SingleLineSearch", searchCriteria.chkSingleLine.ToString());
				xh.AddChildToElement(search_item, "UseDelimiter", searchCriteria.chkDelimiter.ToString());
				xh.AddChildToElement(search_item, "Delimiter", searchCriteria.Delimiter);
				xh.AddChildToElement(search_item, "SearchInCompressedArchives", searchCriteria.chkArchives.ToString());
				xh.AddChildToElement(search_item, "SearchInBinary", searchCriteria.chkBinary.ToString());
				xh.AddChildToElement(search_item, "SearchInMicrosoftWordDocs", searchCriteria.chkMicrosoftWord.ToString());
				xh.AddChildToElement(search_item, "FindOnly", searchCriteria.chkFindOnly.ToString());
				xh.AddChildToElement(search_item, "FileSearch", searchCriteria.chkFilename.ToString());
				xh.AddChildToElement(search_item, "IgnoreCase", searchCriteria.chkIgnoreCase.ToString());
				xh.AddChildToElement(search_item, "WholeWordOnly", searchCriteria.chkWholeWord.ToString());
				xh.AddChildToElement(search_item, "SearchInResults", searchCriteria.chkSearchInResultFilesOnly.ToString());
				xh.AddChildToElement(search_item, "IncludeSubdirectories", searchCriteria.chkSubdirectories.ToString());
				xh.AddChildToElement(search_item, "SubdirectoriesDepth", searchCriteria.subDirectoryDepth.ToString());
				// LoadProject reads these index values in one try block. The first missing or
				// unparseable one stops the rest of that block.
				xh.AddChildToElement(search_item, "cmb_char_index1", searchCriteria.CMB_CHAR_INDEX1.ToString());
				xh.AddChildToElement(search_item, "cmb_char_index2", searchCriteria.CMB_CHAR_INDEX2.ToString());
				xh.AddChildToElement(search_item, "cmb_file_char_index1", searchCriteria.CMB_FILE_CHAR_INDEX1.ToString());
				xh.AddChildToElement(search_item, "cmb_file_char_index2", searchCriteria.CMB_FILE_CHAR_INDEX2.ToString());
				xh.AddChildToElement(search_item, "cmb_line_number1", searchCriteria.CMB_LINE_NUMBER1.ToString());
				xh.AddChildToElement(search_item, "cmb_line_number2", searchCriteria.CMB_LINE_NUMBER2.ToString());
				xh.AddChildToElement(search_item, "cmb_match_index1", searchCriteria.CMB_MATCH_INDEX1.ToString());
				xh.AddChildToElement(search_item, "cmb_match_index2", searchCriteria.CMB_MATCH_INDEX2.ToString());
				xh.AddChildToElement(search_item, "cmb_match_index_all1", searchCriteria.CMB_MATCH_INDEX_ALL1.ToString());
				xh.AddChildToElement(search_item, "cmb_match_index_all2", searchCriteria.CMB_MATCH_INDEX_ALL2.ToString());
				xh.AddChildToElement(search_item, "cmb_match_count1", searchCriteria.CMB_MATCH_COUNT1.ToString());
				xh.AddChildToElement(search_item, "cmb_match_count2", searchCriteria.CMB_MATCH_COUNT2.ToString());
				xh.AddChildToElement(search_item, "cmb_page_number1", searchCriteria.CMB_PAGE_NUMBER1.ToString());
				xh.AddChildToElement(search_item, "cmb_page_number2", searchCriteria.CMB_PAGE_NUMBER2.ToString());
				xh.AddChildToElement(search_item, "char_index1", searchCriteria.CHAR_INDEX1.ToString());
				xh.AddChildToElement(search_item, "char_index2", searchCriteria.CHAR_INDEX2.ToString());
				xh.AddChildToElement(search_item, "file_char_index1", searchCriteria.FILE_CHAR_INDEX1.ToString());
				xh.AddChildToElement(search_item, "file_char_index2", searchCriteria.FILE_CHAR_INDEX2.ToString());
				xh.AddChildToElement(search_item, "line_number1", searchCriteria.LINE_NUMBER1.ToString());
				xh.AddChildToElement(search_item, "line_number2", searchCriteria.LINE_NUMBER2.ToString());
				xh.AddChildToElement(search_item, "match_index1", searchCriteria.MATCH_INDEX1.ToString());
				xh.AddChildToElement(search_item, "match_index2", searchCriteria.MATCH_INDEX2.ToString());
				xh.AddChildToElement(search_item, "match_index_all1", searchCriteria.MATCH_INDEX_ALL1.ToString());
				xh.AddChildToElement(search_item, "match_index_all2", searchCriteria.MATCH_INDEX_ALL2.ToString());
				xh.AddChildToElement(search_item, "match_count1", searchCriteria.MATCH_COUNT1.ToString());
				xh.AddChildToElement(search_item, "match_count2", searchCriteria.MATCH_COUNT2.ToString());
				xh.AddChildToElement(search_item, "page_number1", searchCriteria.PAGE_NUMBER1.ToString());
				xh.AddChildToElement(search_item, "page_number2", searchCriteria.PAGE_NUMBER2.ToString());
				System.Xml.XmlElement include_paths = xh.AddChildToElement(search_item, "IncludePaths", "");
				for (int i = 0; i < searchCriteria.alSearchIncludePaths.Count; i++)
				{
					xh.AddChildToElement(include_paths, "IncludePath", searchCriteria.alSearchIncludePaths[i].ToString());
				}
				System.Xml.XmlElement exclude_paths = xh.AddChildToElement(search_item, "ExcludePaths", "");
				for (int i = 0; i < searchCriteria.alSearchExcludePaths.Count; i++)
				{
					xh.AddChildToElement(exclude_paths, "ExcludePath", searchCriteria.alSearchExcludePaths[i].ToString());
				}
				System.Xml.XmlElement file_patterns = xh.AddChildToElement(search_item, "FilePatterns", "");
				for (int i = 0; i < searchCriteria.SearchFilePatterns.Count; i++)
				{
					System.Xml.XmlElement file_pattern = xh.AddChildToElement(file_patterns, "FilePattern", "");
					xh.AddAttributeToElement(file_pattern, "Operation", searchCriteria.SearchFilePatterns[i].operation.ToString());
					xh.AddAttributeToElement(file_pattern, "Value", searchCriteria.SearchFilePatterns[i].value);
				}
				System.Xml.XmlElement file_options = xh.AddChildToElement(search_item, "FileOptions", "");
				xh.AddChildToElement(file_options, "RetainFileTimestamp", searchCriteria.RetainModifiedTimestampOnReplace.ToString());
				// Stored as Checked 1, Unchecked 0, Indeterminate -1.
				System.Xml.XmlElement file_min_size = xh.AddChildToElement(file_options, "FileMinSize", CheckStateToInt(searchCriteria.chkSizeMinimum).ToString());
				xh.AddAttributeToElement(file_min_size, "MinSize", searchCriteria.nudSizeMinimum.ToString());
				xh.AddAttributeToElement(file_min_size, "SizeType", searchCriteria.cmbFileSizeMinimum.ToString());
				System.Xml.XmlElement file_max_size = xh.AddChildToElement(file_options, "FileMaxSize", CheckStateToInt(searchCriteria.chkSizeMaximum).ToString());
				xh.AddAttributeToElement(file_max_size, "MaxSize", searchCriteria.nudSizeMaximum.ToString());
				xh.AddAttributeToElement(file_max_size, "SizeType", searchCriteria.cmbFileSizeMaximum.ToString());
				xh.AddChildToElement(file_options, "FileDateType", searchCriteria.cmbFileDate.ToString());
				System.Xml.XmlElement file_date_between = xh.AddChildToElement(file_options, "FileDateBetween", CheckStateToInt(searchCriteria.chkDateBetween).ToString());
				// Dates are written in the current culture's format. LoadProject parses them with
				// the culture current at load time.
				xh.AddAttributeToElement(file_date_between, "DateFrom", searchCriteria.datDateFrom.ToString());
				xh.AddAttributeToElement(file_date_between, "DateTo", searchCriteria.datDateTo.ToString());
				System.Xml.XmlElement file_date_older_than = xh.AddChildToElement(file_options, "FileDateOlderThan", CheckStateToInt(searchCriteria.chkDateOlderThan).ToString());
				xh.AddAttributeToElement(file_date_older_than, "Value", searchCriteria.nudDateOlderThan.ToString());
				xh.AddAttributeToElement(file_date_older_than, "OlderType", searchCriteria.cmbDateOlderType.ToString());
				System.Xml.XmlElement file_attributes = xh.AddChildToElement(file_options, "FileAttributes", "");
				xh.AddChildToElement(file_attributes, "Archive", CheckStateToInt(searchCriteria.chkArchive).ToString());
				xh.AddChildToElement(file_attributes, "Compressed", CheckStateToInt(searchCriteria.chkCompressed).ToString());
				xh.AddChildToElement(file_attributes, "Encrypted", CheckStateToInt(searchCriteria.chkEncrypted).ToString());
				xh.AddChildToElement(file_attributes, "Hidden", CheckStateToInt(searchCriteria.chkHidden).ToString());
				xh.AddChildToElement(file_attributes, "ReadOnly", CheckStateToInt(searchCriteria.chkReadOnly).ToString());
				xh.AddChildToElement(file_attributes, "System", CheckStateToInt(searchCriteria.chkSystem).ToString());
				System.Xml.XmlElement filesearch_options = xh.AddChildToElement(file_options, "FileSearchOptions", "");
				xh.AddChildToElement(filesearch_options, "Filenames", searchCriteria.chkFilenameFile.ToString());
				xh.AddChildToElement(filesearch_options, "Directories", searchCriteria.chkFilenameDirectory.ToString());

				System.Xml.XmlElement excluded_files = xh.AddChildToElement(search_item, "ExcludedFiles", "");
				for (int i = 0; i < searchCriteria.ShortExcludedSearchResultFiles.Count; i++)
				{
					xh.AddChildToElement(excluded_files, "ExcludedFile", searchCriteria.ShortExcludedSearchResultFiles[i]);
				}
				System.Xml.XmlElement excluded_matches = xh.AddChildToElement(search_item, "ExcludedMatches", "");
				for (int i = 0; i < (searchCriteria.ShortExcludedSearchResultMatches).Count; i++)
				{
					System.Xml.XmlElement excluded_match = xh.AddChildToElement(excluded_matches, "ExcludedMatch", searchCriteria.ShortExcludedSearchResultMatches[i].description);
					xh.AddAttributeToElement(excluded_match, "Spos", searchCriteria.ShortExcludedSearchResultMatches[i].spos.ToString());
					xh.AddAttributeToElement(excluded_match, "Value", searchCriteria.ShortExcludedSearchResultMatches[i].value);
					xh.AddAttributeToElement(excluded_match, "Filepath", searchCriteria.ShortExcludedSearchResultMatches[i].SearchResultFilepath);
				}
			}
			// Replaces any existing file at filepath.
			xh.doc.Save(filepath);

			// Reached only after Save succeeds. If Save throws, the recent-projects list is left
			// unchanged.
			SettingsHelper.SaveRecentProject(filepath);
		} // SaveProject(string)

		/// <summary>
		/// Checked maps to 1, Unchecked to 0, and anything else to -1. IntToCheckState reverses
		/// this.
		/// </summary>
		private static int CheckStateToInt(CheckState chkstate)
		{
			if (chkstate == CheckState.Indeterminate)
				return -1;
			else if (chkstate == CheckState.Checked)
				return 1;
			else if (chkstate == CheckState.Unchecked)
				return 0;
			else
				return -1;
		}

		/// <summary>
		/// Any value other than -1, 0 or 1 loads as Indeterminate.
		/// </summary>
		private static CheckState IntToCheckState(int chkstate)
		{
			if (chkstate == -1)
				return CheckState.Indeterminate;
			else if (chkstate == 1)
				return CheckState.Checked;
			else if (chkstate == 0)
				return CheckState.Unchecked;
			else
				return CheckState.Indeterminate;
		}

		/// <summary>
		/// Builds a new SearchProject from the file. Optional elements sit in try blocks and keep
		/// SearchCriteria's defaults when missing or malformed. A missing or malformed required one
		/// throws out of this method before anything is displayed. With from_commandline set, the
		/// project is neither displayed nor recorded.
		/// </summary>
		public static void LoadProject(string filepath, bool from_commandline)
		{
			frmMain main = frmMain.Instance;
			SearchProject sp = new SearchProject();
			sp.SearchItems.Clear();
			XmlHelper xh = new XmlHelper();
			xh.doc = new System.Xml.XmlDocument();
			// With no resolver, a DTD or external entity named in the file is not fetched while
			// loading.
			xh.doc.XmlResolver = null;

			// Load the document
			xh.doc.Load(filepath);

			// Only the presence of Version is tested. Any failure of GetAttribute marks the file
			// as older, which enables the operation swaps below.
			bool project_version_161_or_above = false;
			try
			{
				xh.GetAttribute("//SearchProject", "Version");
				project_version_161_or_above = true;
			}
			catch { }

			// Default Encoding
			string default_encoding = "System's Default";
			try
			{
				// If the attribute is missing, "System's Default" is kept and Encoding.Default is
				// used.
				default_encoding = xh.GetAttribute("//DefaultEncoding", "CodePage");
			}
			catch { }
			sp.DefaultEncodingCodePage = default_encoding;
			if (default_encoding == "System's Default")
			{
				sp.DefaultEncoding = Encoding.Default;
			}
			else
			{
				// Any other text must be an integer code page. A non-number or unknown code page
				// throws out of LoadProject.
				sp.DefaultEncoding = Encoding.GetEncoding(int.Parse(default_encoding));
			}
			// A missing AutoDetect counts as true. Only "false", in any letter case, turns it off,
			// so "no" still means true.
			default_encoding = "True";
			try
			{
				default_encoding = xh.GetAttribute("//DefaultEncoding", "AutoDetect");
			}
			catch { }
			if (default_encoding.ToLower() != "false")
				sp.DefaultEncodingAutoDetect = true;
			else
				sp.DefaultEncodingAutoDetect = false;

			// Same rule as AutoDetect: only "false" in any case gives false.
			default_encoding = "True";
			try
			{
				default_encoding = xh.GetAttribute("//DefaultEncoding", "UseApplicationSettings");
			}
			catch { }
			if (default_encoding.ToLower() != "false")
				sp.UseApplicationDefaultEncoding = true;
			else
				sp.UseApplicationDefaultEncoding = false;

			// Matches SearchItem elements anywhere in the document, in document order. That order
			// becomes the order of SearchItems.
			XmlNodeList FindAndReplaceData = xh.doc.SelectNodes("//SearchItem");
			for (int j = 0; j < FindAndReplaceData.Count; j++)
			{
				SearchCriteria searchCriteria = new SearchCriteria();
				bool usePairsFindAndReplace = false;
				try
				{
					// Read from the root for every item, so all items get the same value. Only the
					// exact text "True" enables it.
					usePairsFindAndReplace = xh.GetAttribute("//SearchProject", "UsePairsFindAndReplace") == bool.TrueString;
				}
				catch { }
				searchCriteria.UsePairsFindAndReplace = usePairsFindAndReplace;
				try
				{
					// Parsed again for each item, so each gets its own table. The table is kept
					// only if it has at least one row. A missing node throws inside the try and
					// leaves dtPairs unset.
					XmlNode xn_pairs = xh.doc.SelectSingleNode("//SearchPairsDataSet");
					DataSet ds = new DataSet();
					ds.ReadXml(new StringReader(xn_pairs.InnerText));
					if (ds.Tables.Count > 0)
					{
						if (ds.Tables[0].Rows.Count > 0)
						{
							searchCriteria.dtPairs = ds.Tables[0];
						}
					}
				}
				catch { }

				// Search Terms
				XmlNodeList xnl_searchterms = FindAndReplaceData[j].SelectNodes(".//SearchTerm");
				for (int i = 0; i < xnl_searchterms.Count; i++)
				{
					SearchTerm st = new SearchTerm();
					// Operation, NearType, NearVal and NearValue are required on every SearchTerm.
					st.operation = int.Parse(xnl_searchterms[i].Attributes.GetNamedItem("Operation").Value);
					// Files without Version store operations 0 and 1 the other way round, so they
					// are swapped. An old 0 becomes 1; any other value is unchanged.
					if (!project_version_161_or_above)
					{
						if (st.operation == 0)
							st.operation = 1;
						else if (st.operation == 1)
							st.operation = 0;
					}
					st.value = xnl_searchterms[i].InnerText;
					st.near_type = int.Parse(xnl_searchterms[i].Attributes.GetNamedItem("NearType").Value);
					st.near_val = int.Parse(xnl_searchterms[i].Attributes.GetNamedItem("NearVal").Value);
					st.near_value = xnl_searchterms[i].Attributes.GetNamedItem("NearValue").Value;
					// BetweenBefore and BetweenAfter are optional. If BetweenBefore is missing,
					// BetweenAfter is not read either.
					try
					{
						st.betweenBefore = xnl_searchterms[i].Attributes.GetNamedItem("BetweenBefore").Value;
						st.betweenAfter = xnl_searchterms[i].Attributes.GetNamedItem("BetweenAfter").Value;
					}
					catch { }
					searchCriteria.SearchTerms.Add(st);
				}

				// ReplaceText, ReplaceAction, UseRegExp and UseWildcards are required.
				searchCriteria.ReplaceText = FindAndReplaceData[j].SelectSingleNode(".//ReplaceText").InnerText;
				searchCriteria.ReplaceAction = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//ReplaceAction").InnerText);
				searchCriteria.chkRegularExpression = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//UseRegExp").InnerText);
				searchCriteria.chkWildcards = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//UseWildcards").InnerText);
				// Each optional flag has its own try, so one missing element keeps only its own
				// default.
				try
				{
					searchCriteria.chkMicrosoftWord = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//SearchInMicrosoftWordDocs").InnerText);
				}
				catch { }
				try
				{
					searchCriteria.chkFindOnly = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//FindOnly").InnerText);
				}
				catch { }
				try
				{
					searchCriteria.chkFilename = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//FileSearch").InnerText);
				}
				catch { }
				try { searchCriteria.chkSingleLine = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//SingleLineSearch").InnerText); }
				catch { }
				try { searchCriteria.chkDelimiter = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//UseDelimiter").InnerText); }
				catch { }
				try { searchCriteria.Delimiter = FindAndReplaceData[j].SelectSingleNode(".//Delimiter").InnerText; }
				catch { }
				try { searchCriteria.chkArchives = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//SearchInCompressedArchives").InnerText); }
				catch { }
				try { searchCriteria.chkBinary = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//SearchInBinary").InnerText); }
				catch { }
				// These four are required and must parse as booleans.
				searchCriteria.chkIgnoreCase = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//IgnoreCase").InnerText);
				searchCriteria.chkWholeWord = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//WholeWordOnly").InnerText);
				searchCriteria.chkSearchInResultFilesOnly = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//SearchInResults").InnerText);
				searchCriteria.chkSubdirectories = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//IncludeSubdirectories").InnerText);
				try { searchCriteria.subDirectoryDepth = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//SubdirectoriesDepth").InnerText); }
				catch { }
				// One try covers the whole index block. The first failure leaves every later value
				// in it at its default. The match-index values have inner tries so that their
				// absence does not stop the block.
				try
				{
					searchCriteria.CMB_CHAR_INDEX1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_char_index1").InnerText);
					searchCriteria.CMB_CHAR_INDEX2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_char_index2").InnerText);
					searchCriteria.CMB_FILE_CHAR_INDEX1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_file_char_index1").InnerText);
					searchCriteria.CMB_FILE_CHAR_INDEX2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_file_char_index2").InnerText);
					searchCriteria.CMB_LINE_NUMBER1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_line_number1").InnerText);
					searchCriteria.CMB_LINE_NUMBER2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_line_number2").InnerText);
					try
					{
						searchCriteria.CMB_MATCH_INDEX1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_index1").InnerText);
						searchCriteria.CMB_MATCH_INDEX2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_index2").InnerText);
						searchCriteria.CMB_MATCH_INDEX_ALL1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_index_all1").InnerText);
						searchCriteria.CMB_MATCH_INDEX_ALL2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_index_all2").InnerText);
					}
					catch { }
					searchCriteria.CMB_MATCH_COUNT1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_count1").InnerText);
					searchCriteria.CMB_MATCH_COUNT2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_match_count2").InnerText);
					searchCriteria.CMB_PAGE_NUMBER1 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_page_number1").InnerText);
					searchCriteria.CMB_PAGE_NUMBER2 = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//cmb_page_number2").InnerText);
					string val = "";
					val = FindAndReplaceData[j].SelectSingleNode(".//char_index1").InnerText;
					// Blank text leaves the default; only non-blank text is parsed.
					if (val.Trim() != "")
						searchCriteria.CHAR_INDEX1 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//char_index2").InnerText;
					if (val.Trim() != "")
						searchCriteria.CHAR_INDEX2 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//file_char_index1").InnerText;
					if (val.Trim() != "")
						searchCriteria.FILE_CHAR_INDEX1 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//file_char_index2").InnerText;
					if (val.Trim() != "")
						searchCriteria.FILE_CHAR_INDEX2 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//line_number1").InnerText;
					if (val.Trim() != "")
						searchCriteria.LINE_NUMBER1 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//line_number2").InnerText;
					if (val.Trim() != "")
						searchCriteria.LINE_NUMBER2 = Int32.Parse(val);

					try
					{
						val = FindAndReplaceData[j].SelectSingleNode(".//match_index1").InnerText;
						if (val.Trim() != "")
							searchCriteria.MATCH_INDEX1 = Int32.Parse(val);
						val = FindAndReplaceData[j].SelectSingleNode(".//match_index2").InnerText;
						if (val.Trim() != "")
							searchCriteria.MATCH_INDEX2 = Int32.Parse(val);
					}
					catch { }
					try
					{
						val = FindAndReplaceData[j].SelectSingleNode(".//match_index_all1").InnerText;
						if (val.Trim() != "")
							searchCriteria.MATCH_INDEX_ALL1 = Int32.Parse(val);
						val = FindAndReplaceData[j].SelectSingleNode(".//match_index_all2").InnerText;
						if (val.Trim() != "")
							searchCriteria.MATCH_INDEX_ALL2 = Int32.Parse(val);
					}
					catch { }
					val = FindAndReplaceData[j].SelectSingleNode(".//match_count1").InnerText;
					if (val.Trim() != "")
						searchCriteria.MATCH_COUNT1 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//match_count2").InnerText;
					if (val.Trim() != "")
						searchCriteria.MATCH_COUNT2 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//page_number1").InnerText;
					if (val.Trim() != "")
						searchCriteria.PAGE_NUMBER1 = Int32.Parse(val);
					val = FindAndReplaceData[j].SelectSingleNode(".//page_number2").InnerText;
					if (val.Trim() != "")
						searchCriteria.PAGE_NUMBER2 = Int32.Parse(val);
				}
				catch
				{
				}
				// Collects IncludePath elements at any depth under this item, in document order.
				XmlNodeList xnl_includepaths = FindAndReplaceData[j].SelectNodes(".//IncludePath");
				if (xnl_includepaths != null)
				{
					for (int i = 0; i < xnl_includepaths.Count; i++)
					{
						searchCriteria.alSearchIncludePaths.Add(xnl_includepaths[i].InnerText);
					}
				}
				XmlNodeList xnl_excludepaths = FindAndReplaceData[j].SelectNodes(".//ExcludePath");
				if (xnl_excludepaths != null)
				{
					for (int i = 0; i < xnl_excludepaths.Count; i++)
					{
						searchCriteria.alSearchExcludePaths.Add(xnl_excludepaths[i].InnerText);
					}
				}
				XmlNodeList xnl_file_patterns = FindAndReplaceData[j].SelectNodes(".//FilePattern");
				if (xnl_file_patterns != null)
				{
					for (int i = 0; i < xnl_file_patterns.Count; i++)
					{
						SearchFilePattern sfp = new SearchFilePattern();
						// Operation and Value are required on every FilePattern.
						sfp.operation = Int32.Parse(xnl_file_patterns[i].Attributes.GetNamedItem("Operation").Value);
						// Same 0/1 swap as for search terms in files without Version.
						if (!project_version_161_or_above)
						{
							if (sfp.operation == 0)
								sfp.operation = 1;
							else if (sfp.operation == 1)
								sfp.operation = 0;
						}
						sfp.value = xnl_file_patterns[i].Attributes.GetNamedItem("Value").Value;
						searchCriteria.SearchFilePatterns.Add(sfp);
					}
				}
				// From here on the size, date and attribute elements are required. A missing one
				// throws out of LoadProject.
				searchCriteria.RetainModifiedTimestampOnReplace = Boolean.Parse(FindAndReplaceData[j].SelectSingleNode(".//RetainFileTimestamp").InnerText);
				XmlNode xn_minsize = FindAndReplaceData[j].SelectSingleNode(".//FileMinSize");
				// Values other than -1, 0 or 1 load as Indeterminate.
				searchCriteria.chkSizeMinimum = IntToCheckState(Int32.Parse(xn_minsize.InnerText));
				searchCriteria.nudSizeMinimum = Int32.Parse(xn_minsize.Attributes.GetNamedItem("MinSize").Value);
				searchCriteria.cmbFileSizeMinimum = Int32.Parse(xn_minsize.Attributes.GetNamedItem("SizeType").Value);
				try
				{
					XmlNode xn_filenames = FindAndReplaceData[j].SelectSingleNode(".//Filenames");
					// Only the exact text "True" sets it. A missing node keeps the default.
					searchCriteria.chkFilenameFile = xn_filenames.InnerText == Boolean.TrueString;
				}
				catch { }
				try
				{
					XmlNode xn_directories = FindAndReplaceData[j].SelectSingleNode(".//Directories");
					searchCriteria.chkFilenameDirectory = xn_directories.InnerText == Boolean.TrueString;
				}
				catch { }

				XmlNode xn_maxsize = FindAndReplaceData[j].SelectSingleNode(".//FileMaxSize");
				searchCriteria.chkSizeMaximum = IntToCheckState(Int32.Parse(xn_maxsize.InnerText));
				searchCriteria.nudSizeMaximum = Int32.Parse(xn_maxsize.Attributes.GetNamedItem("MaxSize").Value);
				searchCriteria.cmbFileSizeMaximum = Int32.Parse(xn_maxsize.Attributes.GetNamedItem("SizeType").Value);

				searchCriteria.cmbFileDate = Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//FileDateType").InnerText);
				XmlNode xn_datebetween = FindAndReplaceData[j].SelectSingleNode(".//FileDateBetween");
				searchCriteria.chkDateBetween = IntToCheckState(Int32.Parse(xn_datebetween.InnerText));
				// Parsed with the culture current at load time. Dates saved under another
				// culture's format may not parse.
				searchCriteria.datDateFrom = DateTime.Parse(xn_datebetween.Attributes.GetNamedItem("DateFrom").Value);
				searchCriteria.datDateTo = DateTime.Parse(xn_datebetween.Attributes.GetNamedItem("DateTo").Value);
				XmlNode xn_olderthan = FindAndReplaceData[j].SelectSingleNode(".//FileDateOlderThan");
				searchCriteria.chkDateOlderThan = IntToCheckState(Int32.Parse(xn_olderthan.InnerText));
				searchCriteria.nudDateOlderThan = Int32.Parse(xn_olderthan.Attributes.GetNamedItem("Value").Value);
				searchCriteria.cmbDateOlderType = Int32.Parse(xn_olderthan.Attributes.GetNamedItem("OlderType").Value);
				searchCriteria.chkArchive = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//Archive").InnerText));
				searchCriteria.chkCompressed = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//Compressed").InnerText));
				searchCriteria.chkEncrypted = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//Encrypted").InnerText));
				searchCriteria.chkHidden = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//Hidden").InnerText));
				searchCriteria.chkReadOnly = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//ReadOnly").InnerText));
				searchCriteria.chkSystem = IntToCheckState(Int32.Parse(FindAndReplaceData[j].SelectSingleNode(".//System").InnerText));

				XmlNodeList xnl_excluded_filenames = FindAndReplaceData[j].SelectNodes(".//ExcludedFile");
				if (xnl_excluded_filenames != null)
				{
					for (int i = 0; i < xnl_excluded_filenames.Count; i++)
					{
						searchCriteria.ShortExcludedSearchResultFiles.Add(xnl_excluded_filenames[i].InnerText);
					}
				}
				XmlNodeList xnl_excluded_matches = FindAndReplaceData[j].SelectNodes(".//ExcludedMatch");
				if (xnl_excluded_matches != null)
				{
					for (int i = 0; i < xnl_excluded_matches.Count; i++)
					{
						ShortExcludedSearchResultMatch erm = new ShortExcludedSearchResultMatch();
						erm.description = xnl_excluded_matches[i].InnerText;
						// Spos, Value and Filepath are required on every ExcludedMatch.
						erm.spos = Int32.Parse(xnl_excluded_matches[i].Attributes.GetNamedItem("Spos").Value);
						erm.value = xnl_excluded_matches[i].Attributes.GetNamedItem("Value").Value;
						erm.SearchResultFilepath = xnl_excluded_matches[i].Attributes.GetNamedItem("Filepath").Value;
						searchCriteria.ShortExcludedSearchResultMatches.Add(erm);
					}
				}
				// Each item is added only after all of its required fields have parsed.
				sp.SearchItems.Add(searchCriteria);
			}

			// Command-line loads are not displayed, get no Filepath and are not added to the
			// recent projects.
			if (!from_commandline)
			{
				main.SearchItemIndex = 0;
				SearchProject.Instance.DisplayProject();
				SearchProject.Instance.Filepath = filepath;
				SettingsHelper.SaveRecentProject(filepath);
			}
		}
	}
}
