/*
 * Builds the list of files a command-line search will scan, and filters each candidate against the
 * search criteria. GetFilesToSearch either reuses paths from earlier results or compiles one
 * filename regex per file pattern. It then gathers candidate paths through GetInitialFilesToSearch
 * and keeps those that ShouldExamineFile accepts. Listing fills the static InitialFiles buffer:
 * GetInitialFilesToSearch clears it, then GetFilesFromDirectory appends to it recursively.
 * ShouldExamineFile applies the name regexes, then the date, size and attribute conditions, then
 * the backup-file setting, and returns false at the first test that fails. A listing error is
 * reported through CommandLineHelper and makes the result null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace MultipleSearchReplace
{
    class CommandLineSearch
    {
        /// <summary>
        /// Instance-level lists; the static methods below read and return their own lists and never
        /// touch these fields.
        /// </summary>
        public ArrayList alSearchResultFiles = new ArrayList();
        // Array of compiled regular expressions for search patterns
        private ArrayList alRegexFilePattern = new ArrayList();

        // Array of compiled regular expressions for search terms
        private ArrayList alRegex = new ArrayList();


        // Array of all the files to be searched
        public ArrayList alFiles = new ArrayList();

        // Array of ArrayLists containing regex matches for each search pattern
        private ArrayList alRegexMatchCollections = new ArrayList();

        // Array of filenames for each matched file
        private ArrayList alRegexMatchFiles = new ArrayList();

        /// <summary>
        /// Shared buffer for the raw directory listing. GetInitialFilesToSearch resets it and
        /// GetFilesFromDirectory appends to it recursively, so the reset must happen before any
        /// listing starts.
        /// </summary>
        private static ArrayList InitialFiles = new ArrayList();

        /// <summary>
        /// Returns the paths to search, or null when listing the include paths failed.
        /// alSearchResultFiles is read only when chkSearchInResultFilesOnly is set. In that case
        /// its FilePath values are returned as they are, without any pattern, date, size or
        /// attribute check.
        /// </summary>
        public static ArrayList GetFilesToSearch(SearchCriteria SearchCriteria, ArrayList alSearchResultFiles)
        {
            ArrayList alAllFiles = new ArrayList();
            ArrayList alRegexFilePattern = new ArrayList();

            alRegexFilePattern = new ArrayList();

           
// Compile regular expressions for file patterns
            
                if (SearchCriteria.chkSearchInResultFilesOnly)
                {
                    for (int n = 0; n < alSearchResultFiles.Count; n++)
                    {
                        SearchResultFile srf = (SearchResultFile)alSearchResultFiles[n];
                        alAllFiles.Add(srf.FilePath);
                    }

                    return alAllFiles;
                    
                }
            
            
            else
            {
                // One regex is added per entry of SearchFilePatterns, in the same order.
                // ShouldExamineFile pairs them by index, so the two lists must stay aligned.
                for (int n = 0; n < SearchCriteria.SearchFilePatterns.Count; n++)
                {
                    // regular expression for filenames search
                    string strPattern = SearchCriteria.SearchFilePatterns[n].value;

                    // Operations other than 2 hold wildcard lists separated by semicolons.
                    // Operation 2 holds a pattern that is used as a regex unchanged, unless it is
                    // empty.
                    if (SearchCriteria.SearchFilePatterns[n].operation != 2)
                    {
                        strPattern = ReplaceWildcards(strPattern);
                        if (strPattern == "")
                            strPattern = "*.*";

                        // Each wildcard entry becomes an anchored alternative. For example,
                        // "*.txt;*.cs" turns into ".*\.txt;.*\.cs" and then "^.*\.txt$|^.*\.cs$",
                        // so a name must match one entry in full. RemoveEmptyEntries drops stray
                        // semicolons, such as a trailing one.
                        string[] strPatterns = strPattern.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        strPattern = "";
                        for (int i = 0; i <= strPatterns.GetUpperBound(0); i++)
                        {
                            strPattern += "^" + strPatterns[i] + "$" + "|";
                        }

                        // Removes the separator left after the last alternative.
                        if (strPattern.EndsWith("|"))
                            strPattern = strPattern.Substring(0, strPattern.Length - 1);
                    }

                    else
                    { // if the search criteria is a regexp search on the contents of the file, match all filenames
                        if (strPattern == "")
                            strPattern = @"[\s\S]*";
                    }

                    // Matching ignores case, so "*.TXT" also selects "notes.txt".
                    Regex reFilePattern = new Regex(strPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

                    alRegexFilePattern.Add(reFilePattern);
                }

                // Gets all the files to search
                ArrayList alFiles = GetInitialFilesToSearch(SearchCriteria, alAllFiles);
                // The listing has reported its error; there is nothing to search.
                if (alFiles == null)
                    return null;

                // Filter the files using the file pattern regex
                for (int n = 0; n < alFiles.Count; n++)
                {
                    // Keeps only the paths that pass every test in ShouldExamineFile, in listing
                    // order.
                    if (ShouldExamineFile((string)alFiles[n], SearchCriteria, alRegexFilePattern))
                    {
                        alAllFiles.Add(alFiles[n]);
                    }
                }

                return alAllFiles;
            }
        }
// Replaces wildcards with regex equivalents

        public static string ReplaceWildcards(string str)
        {
            // Converts a wildcard filename pattern into regex text without anchors;
            // GetFilesToSearch adds the ^ and $ for each alternative. The backslash is escaped
            // first so the backslashes added by the later replacements are not doubled. Wildcards
            // are converted last so the dots they insert stay unescaped. Semicolons pass through
            // untouched, which lets the caller split on them afterwards. Example: "a?.log" gives
            // "a.{1}\.log".
            string strPattern = str;

            //escape all "special" regex characters that are usually wildcards 
            strPattern = strPattern.Replace("\\", "\\\\").
                Replace("$", "\\$").Replace("^", "\\^").
                Replace("{", "\\{").Replace("}", "\\}").
                Replace("(", "\\(").Replace(")", "\\)").
                Replace("|", "\\|").Replace("+", "\\+").
                Replace(".", "\\.").Replace("[", "\\[");

                    // Replace wildcards with equivalent regular expression pattern
                    strPattern = strPattern.Replace("?", ".{1}").Replace("*", ".*");

            return strPattern;
        }

// Determines whether a file matches the conditions to be tested
        public static bool ShouldExamineFile(string file, SearchCriteria SearchCriteria, ArrayList alRegexFilePattern)
        {
            // Starts as rejected. Only an inclusive pattern match, or having no patterns at all,
            // sets it to true.
            bool blRet = false;

            // filename without path info (eg. c:\temp\test.txt -> test.txt)
            string filename_without_path = Path.GetFileName(file);

            // if no filename pattern regexes have been used then add to searchlist
            if (alRegexFilePattern.Count == 0)
            {
                blRet = true;
            }

            // loop through the file name regexes and look for a match
            for (int n = 0; n < alRegexFilePattern.Count; n++)
            {
                // This is the pattern the regex at the same index was compiled from; its operation
                // decides whether a match includes or excludes the file.
                SearchFilePattern current_file_pattern = SearchCriteria.SearchFilePatterns[n];
                Regex current_regexp = (Regex)alRegexFilePattern[n];

                // check regex against the filename (test.txt)
                bool blRetFilename = current_regexp.IsMatch(filename_without_path);

                // only the filename is matched, not the entire pathname of the file
                bool blRetPathOrFilename = blRetFilename;

                //include file if it matches any of the inclusive regexes
                if (current_file_pattern.operation == 0 || current_file_pattern.operation == 2)
                {
                    // A match on operation 0 or 2 includes the file, but a later exclusive match
                    // can still turn it back to rejected.
                    if (blRetPathOrFilename)
                       
                    blRet = true;
                }

                // exclude file if it matches any of the exclusive regexes
                else if (current_file_pattern.operation == 1)
                {
                    // An exclusive match rejects the file outright and stops the loop, so no
                    // pattern after it can include the file again. An exclusive pattern that does
                    // not match changes nothing.
                    if (blRetPathOrFilename)
                    {
                            blRet = false;
                            break;
                        
                    }
                }
            }

            // if we didnt choose this file through any of the regexes then move on
            if (!blRet)
                return blRet;

            // Collect file date and filesize info
            FileInfo fi = new FileInfo(file);

            // Range check on one timestamp chosen by cmbFileDate. The OLDER_* modes reject a file
            // whose time falls outside datDateFrom to datDateTo, and the NOT_OLDER_* modes reject
            // one inside it. Both ends count as inside, because only a CompareTo result below or
            // above zero falls outside.
            if (SearchCriteria.chkDateBetween == CheckState.Checked)
            {
                if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_MODIFIED)
                {
                    if (fi.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.LastWriteTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_CREATED)
                {
                    if (fi.CreationTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.CreationTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_ACCESSED)
                {
                    if (fi.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.LastAccessTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_MODIFIED)
                {
                    if (!(fi.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.LastWriteTime.CompareTo(SearchCriteria.datDateTo) > 0))
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_CREATED)
                {
                    if (!(fi.CreationTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.CreationTime.CompareTo(SearchCriteria.datDateTo) > 0))
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_ACCESSED)
                {
                    if (!(fi.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) < 0 || fi.LastAccessTime.CompareTo(SearchCriteria.datDateTo) > 0))
                        return false;
                }
            }

            // Builds the cut-off by subtracting nudDateOlderThan units from the current local
            // time. For example, DAYS with 3 at noon gives noon three days earlier. An
            // unrecognised unit leaves the cut-off at now.
            if (SearchCriteria.chkDateOlderThan == CheckState.Checked)
            {
                System.DateTime dtCutoff = System.DateTime.Now;
                int nOlderThan = SearchCriteria.nudDateOlderThan;

                // WEEKS counts seven days per unit, while MONTHS and YEARS use calendar arithmetic
                // through AddMonths and AddYears.
                if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.MINUTES)
                    dtCutoff = dtCutoff.Subtract(new TimeSpan(0, nOlderThan, 0));
                else if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.HOURS)
                    dtCutoff = dtCutoff.Subtract(new TimeSpan(nOlderThan, 0, 0));
                else if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.DAYS)
                    dtCutoff = dtCutoff.Subtract(new TimeSpan(nOlderThan, 0, 0, 0));
                else if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.WEEKS)
                    dtCutoff = dtCutoff.Subtract(new TimeSpan(7 * nOlderThan, 0, 0, 0));
                else if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.MONTHS)
                    dtCutoff = dtCutoff.AddMonths(-nOlderThan);
                else if (SearchCriteria.cmbDateOlderType == (int)FileListHelper.eTimeType.YEARS)
                    dtCutoff = dtCutoff.AddYears(-nOlderThan);

                // Modes 0 to 2 drop files older than the cut-off. Modes 3 to 5 keep only older
                // files, comparing write, creation and access time as the range check above.
                if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_MODIFIED)
                {
                    // A timestamp equal to the cut-off does not count as older, so it passes in
                    // modes 0 to 2 and fails in modes 3 to 5.
                    if (fi.LastWriteTime.CompareTo(dtCutoff) < 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_CREATED)
                {
                    if (fi.CreationTime.CompareTo(dtCutoff) < 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.OLDER_ACCESSED)
                {
                    if (fi.LastAccessTime.CompareTo(dtCutoff) < 0)
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_MODIFIED)
                {
                    if (!(fi.LastWriteTime.CompareTo(dtCutoff) < 0))
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_CREATED)
                {
                    if (!(fi.CreationTime.CompareTo(dtCutoff) < 0))
                        return false;
                }
                else if (SearchCriteria.cmbFileDate == (int)FileListHelper.eDateOlderType.NOT_OLDER_ACCESSED)
                {
                    if (!(fi.LastAccessTime.CompareTo(dtCutoff) < 0))
                        return false;
                }                
            }

            // Size limits convert the byte length with decimal division, so fractions count. In
            // mode 0, 1536 bytes becomes 1.5 kilobytes and exceeds a maximum of 1. Mode 1 divides
            // by 1048576 to get megabytes, and any other mode skips the check.
            if (SearchCriteria.chkSizeMaximum == CheckState.Checked)
            {
                if (SearchCriteria.cmbFileSizeMaximum == 0)
                {
                    decimal filesize = (decimal)fi.Length / 1024;
                    // A size equal to the maximum still passes.
                    if (filesize > SearchCriteria.nudSizeMaximum) return false;
                }
                else if (SearchCriteria.cmbFileSizeMaximum == 1)
                {
                    decimal filesize = (decimal)fi.Length / 1048576;
                    if (filesize > SearchCriteria.nudSizeMaximum) return false;
                }
            }

            // Uses the same conversion as the maximum. A size equal to the minimum passes, and a
            // zero-byte file fails any minimum above zero.
            if (SearchCriteria.chkSizeMinimum == CheckState.Checked)
            {
                if (SearchCriteria.cmbFileSizeMinimum == 0)
                {
                    decimal filesize = (decimal)fi.Length / 1024;
                    if (filesize < SearchCriteria.nudSizeMinimum) return false;
                }
                else if (SearchCriteria.cmbFileSizeMinimum == 1)
                {
                    decimal filesize = (decimal)fi.Length / 1048576;
                    if (filesize < SearchCriteria.nudSizeMinimum) return false;
                }
            }

            // Collect file attributes info
            if (SearchCriteria.chkArchive != CheckState.Indeterminate)
            {
                // Each attribute filter is three-way: Indeterminate ignores it, Checked requires
                // the attribute and Unchecked requires its absence. The attributes are read from
                // disk again for every enabled filter.
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive;

                // CheckStateToBool only sees Checked or Unchecked here, because Indeterminate was
                // filtered out above.
                if (CheckStateToBool(SearchCriteria.chkArchive) != hasAttribute)
                    return false;
            }

            if (SearchCriteria.chkCompressed != CheckState.Indeterminate)
            {
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.Compressed) == System.IO.FileAttributes.Compressed;

                if (CheckStateToBool(SearchCriteria.chkCompressed) != hasAttribute)
                    return false;
            }

            if (SearchCriteria.chkEncrypted != CheckState.Indeterminate)
            {
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.Encrypted) == System.IO.FileAttributes.Encrypted;

                if (CheckStateToBool(SearchCriteria.chkEncrypted) != hasAttribute)
                    return false;


            }

            if (SearchCriteria.chkHidden != CheckState.Indeterminate)
            {
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden;

                if (CheckStateToBool(SearchCriteria.chkHidden) != hasAttribute)
                    return false;
            }

            if (SearchCriteria.chkReadOnly != CheckState.Indeterminate)
            {
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;

                if (CheckStateToBool(SearchCriteria.chkReadOnly) != hasAttribute)
                    return false;
            }

            if (SearchCriteria.chkSystem != CheckState.Indeterminate)
            {
                bool hasAttribute = (System.IO.File.GetAttributes(file) & System.IO.FileAttributes.System) == System.IO.FileAttributes.System;

                if (CheckStateToBool(SearchCriteria.chkSystem) != hasAttribute)
                    return false;
            }

			// if we chose not to search backup files
			if ( SettingsHelper.DoNotSearchBackupFiles )
			{
				// The backup extension is compared with a case-sensitive EndsWith against the full
				// path.
				if ( file.EndsWith( SettingsHelper.BackupFilesExtension ) ) {
					return false;
				}
			}

            // Reaching this point means every enabled check passed, so blRet is true here.
            return blRet;
        }

        /// <summary>
        /// Maps only Checked to true; Unchecked and Indeterminate both give false.
        /// </summary>
        public static bool CheckStateToBool(CheckState chkstate)
        {
            if (chkstate == CheckState.Checked)
                return true;
            else
                return false;
        }

        // Gets all the files that should be searched

        private static ArrayList GetInitialFilesToSearch(SearchCriteria SearchCriteria, ArrayList alFiles)
        {
            // alFiles holds paths to leave out of the result; alRet collects the remaining paths
            // in listing order.
            ArrayList alRet = new ArrayList();            
            // Reset before listing so that paths from a previous call are not returned again.
            InitialFiles = new ArrayList();

            // temp store for the file paths
            string[] strFiles = null;

            try
            {
                for (int i = 0; i < SearchCriteria.alSearchIncludePaths.Count; i++)
                {
                    // An include path naming an existing file is taken as it is. Anything else is
                    // listed as a directory, and a path that is neither makes the listing throw,
                    // which ends the whole call.
                    if (File.Exists(SearchCriteria.alSearchIncludePaths[i].ToString()))
                    {
                        InitialFiles.Add(SearchCriteria.alSearchIncludePaths[i].ToString());
                    }
                    else
                    {
                        if (SearchCriteria.chkSubdirectories)
                        {
                            GetFilesFromDirectory(SearchCriteria.alSearchIncludePaths[i].ToString());
                        }
                        else
                        {
                            // Non-recursive listing takes only the directory's own files.
                            strFiles = System.IO.Directory.GetFiles(SearchCriteria.alSearchIncludePaths[i].ToString(), "*.*", SearchOption.TopDirectoryOnly);

                            for (int k = 0; k <= strFiles.GetUpperBound(0); k++)
                            {
                                InitialFiles.Add(strFiles[k]);
                            }
                        }
                    }
                }

                // Exclusion is a case-insensitive prefix test on the full path, so excluding a
                // folder drops every file beneath it.
                for (int file_idx = 0; file_idx < InitialFiles.Count; file_idx++)
                {
                    bool excluded = false;

                    for (int j = 0; j < SearchCriteria.alSearchExcludePaths.Count; j++)
                    {
                        string currentpath = ((string)InitialFiles[file_idx]).ToLower();

                        if (currentpath.StartsWith(SearchCriteria.alSearchExcludePaths[j].ToString().ToLower()))
                        {
                            excluded = true;
                            break;
                        }                        
                    }

                    // A path is skipped if an exclude prefix matched, or if alFiles already
                    // contains it under an exact, case-sensitive comparison.
                    if (!excluded && alFiles.IndexOf(InitialFiles[file_idx]) < 0)
                    {
                        alRet.Add(InitialFiles[file_idx]);                        
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception while listing, such as a missing or unreadable directory, discards
                // the partial results. The error is shown, and null tells GetFilesToSearch to
                // stop.
                CommandLineHelper.Instance.ShowCommandError(TranslateHelper.Translate("Error could not get list of files to search\nException :") + e.Message);
                return null;
            }
            return alRet;
        }

        /// <summary>
        /// Depth-first listing: a directory's own files are added before those of its
        /// subdirectories. An exception from any level reaches the catch block in
        /// GetInitialFilesToSearch.
        /// </summary>
        private static void GetFilesFromDirectory(string path)
        {
            string[] strFiles = System.IO.Directory.GetFiles(path, "*.*", SearchOption.TopDirectoryOnly);

            for (int i = 0; i <= strFiles.GetUpperBound(0); i++)
            {
                InitialFiles.Add(strFiles[i]);
            }

            // GetDirectories returns only immediate subdirectories; the recursion covers the
            // deeper levels.
            string[] dirs = System.IO.Directory.GetDirectories(path);
            for (int i = 0; i <= dirs.GetUpperBound(0); i++)
            {
                GetFilesFromDirectory(dirs[i]);
            }
        }
    }
}
