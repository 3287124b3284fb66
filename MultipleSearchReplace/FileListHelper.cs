using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Every member is static, so InitialFiles, FileCriteriaSet, alInitialFilezCount and
    /// ExtractedFilesList form one process-wide state that each GetFilesToSearch run overwrites or
    /// extends.
    /// </summary>
    class FileListHelper
    {
        /// <summary>
        /// Indexes of the unit choice read from cmbDateOlderType; ShouldExamineFile turns the
        /// chosen unit and nudDateOlderThan into a cutoff before now, and a value outside 0 to 5
        /// leaves the cutoff at the current time.
        /// </summary>
        public enum eTimeType { MINUTES = 0, HOURS = 1, DAYS = 2, WEEKS = 3, MONTHS = 4, YEARS = 5 }
        /// <summary>
        /// Indexes read from cmbFileDate: 0 to 2 and 3 to 5 pick the same three timestamps (last
        /// write, creation, last access), with 3 to 5 inverting the test. In the date-range check 0
        /// to 2 keep items inside the range and 3 to 5 keep those outside it; in the older-than
        /// check 0 to 2 keep timestamps at or after the cutoff and 3 to 5 keep those before it.
        /// </summary>
        public enum eDateOlderType { OLDER_MODIFIED = 0, OLDER_CREATED = 1, OLDER_ACCESSED = 2, NOT_OLDER_MODIFIED = 3, NOT_OLDER_CREATED = 4, NOT_OLDER_ACCESSED = 5 }

        /// <summary>
        /// Scratch list that GetInitialFilesToSearch resets and GetFilesFromDirectory appends to
        /// during the walk; it holds every found path before exclusion filtering.
        /// </summary>
        private static ArrayList InitialFiles = new ArrayList();
        /// <summary>
        /// Grows across runs: GetFilesToSearch appends one entry to each of its three lists per
        /// extracted file and reads earlier entries to map nested archives, and nothing in this
        /// class clears it.
        /// </summary>
        public static ExtractedFilesList ExtractedFilesList = new ExtractedFilesList();
        /// <summary>
        /// True when any date, size or attribute filter is active; GetFilesToSearch sets it before
        /// its filter loop, and ShouldExamineFile reads it in content-search mode to decide whether
        /// to build a FileInfo at all, so a stale value would skip or force those checks.
        /// </summary>
        private static bool FileCriteriaSet = false;
        /// <summary>
        /// Candidate count taken before filtering and published for progress display; files later
        /// extracted from archives are inserted into the list but not added to this number.
        /// </summary>
        public static int alInitialFilezCount = 0;
        /// <summary>
        /// Matches names of split-archive pieces so content searches skip them: a two-digit .z or
        /// .r suffix such as a.z01 or a.r05, a .partN.rar name such as a.part2.rar, or a
        /// three-digit suffix such as a.001, case-insensitively and anchored at the end of the
        /// path.
        /// </summary>
        public static Regex regex_compressed_part_file = new Regex(@"(?:[.\s]*?\.z\d\d$)|(?:[.\s]*?\.r\d\d$)|(?:[.\s]*?\.part\d+?.rar$)|(?:[.\s]*?\.\d{3}$)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Returns the paths to search, or null when the worker is cancelled or the initial walk
        /// fails. When chkSearchInResultFilesOnly is set it returns the previous result's paths
        /// unfiltered; otherwise it compiles one regex per SearchFilePattern in the same order as
        /// SearchCriteria.SearchFilePatterns, so ShouldExamineFile can pair them by index, gathers
        /// candidates, then keeps those ShouldExamineFile accepts while expanding archives in
        /// place.
        /// </summary>
        public static ArrayList GetFilesToSearch(SearchCriteria SearchCriteria, ArrayList alSearchResultFiles, BackgroundWorker bwGetFilesToSearch)
        {
            ArrayList alFiles = new ArrayList();
            ArrayList alRegexPatterns = new ArrayList();
            string regexPattern = "";


            alRegexPatterns = new ArrayList();

            // only search in the files found by the previous search
            if (SearchCriteria.chkSearchInResultFilesOnly)
            {
                // Skips every pattern, date and attribute filter; each result's FilePath is copied
                // as it is.
                for (int c = 0; c < alSearchResultFiles.Count; c++)
                {
                    if (bwGetFilesToSearch.CancellationPending)
                    {
                        return null;
                    }
                    SearchResultFile resultFile = (SearchResultFile)alSearchResultFiles[c];
                    alFiles.Add(resultFile.FilePath);
                }
                return alFiles;
            }

            //iterate through list of patterns
            for (int c = 0; c < SearchCriteria.SearchFilePatterns.Count; c++)
            {
                // Operation 2 marks the value as a raw regular expression; any other operation
                // treats it as a semicolon-separated wildcard list.
                regexPattern = SearchCriteria.SearchFilePatterns[c].value;
                if (SearchCriteria.SearchFilePatterns[c].operation != 2)
                {
                    // if is just regular expression pattern dont change
                    regexPattern = ReplaceWildcards(regexPattern);
                    if (regexPattern == "")
                    {
                        regexPattern = "*.*";
                    }
                    // Each wildcard in the list becomes its own alternative; for "*.txt;*.log" the
                    // converted text splits into .*\.txt and .*\.log, and RemoveEmptyEntries drops
                    // blanks left by doubled or trailing semicolons.
                    string[] s_patterns = regexPattern.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
                    regexPattern = "";
                    for (int i = 0; i <= s_patterns.GetUpperBound(0); i++)
                    {
                        // As in Windows, "*.*" takes every name, also one without a dot such as
                        // a folder's.
                        if (s_patterns[i] == @".*\..*") s_patterns[i] = ".*";
                        // Anchoring each alternative makes it match the whole file name, so the
                        // example becomes ^.*\.txt$|^.*\.log$ and a name like a.txt.bak no longer
                        // matches.
                        regexPattern += "^" + s_patterns[i] + "$|";
                    }
                    // Removes the separator left after the last alternative; a trailing empty
                    // alternative would match every name.
                    if (regexPattern.EndsWith("|"))
                    {
                        regexPattern = regexPattern.Substring(0, regexPattern.Length - 1);
                    }
                }
                else
                {
                    // An empty raw regex becomes [\s\S]*, which matches any name, including an
                    // empty one.
                    if (regexPattern == "")
                    {
                        regexPattern = @"[\s\S]*";
                    }
                }

                // Add the expresion to regex patterns
                Regex reg = new Regex(regexPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                // IgnoreCase makes the name test case-insensitive, so *.TXT and *.txt select the
                // same files.
                alRegexPatterns.Add(reg);
            }

            // Returns null on cancellation or on a failure outside its per-path error handlers;
            // either case ends this run with null just below.
            ArrayList alInitialFiles = GetInitialFilesToSearch(bwGetFilesToSearch, SearchCriteria, alFiles);

            if (bwGetFilesToSearch.CancellationPending)
            {
                return null;
            }

            if (alInitialFiles == null)
            {
                return null;
            }

            // progress is both the loop index and the value reported to the UI; the loop bound is
            // re-read on each pass because archive expansion inserts entries after the current
            // index.
            int progress = 0;
            // Negative progress values act as message codes rather than percentages: -2 carries
            // the candidate count here, -3 the current index inside the loop, and -1 the directory
            // being walked in GetFilesFromDirectory.
            bwGetFilesToSearch.ReportProgress(-2, alInitialFiles.Count);

            // make it public for progress
            alInitialFilezCount = alInitialFiles.Count;

            // see if we will procced to check date and size and other attributes or we dont have to
            if (SearchCriteria.chkDateBetween != CheckState.Checked &&
                SearchCriteria.chkDateOlderThan != CheckState.Checked &&
                SearchCriteria.chkSizeMaximum != CheckState.Checked &&
                SearchCriteria.chkSizeMinimum != CheckState.Checked &&
                SearchCriteria.chkArchive == CheckState.Indeterminate &&
                SearchCriteria.chkCompressed == CheckState.Indeterminate && 
                SearchCriteria.chkEncrypted == CheckState.Indeterminate &&
                SearchCriteria.chkHidden == CheckState.Indeterminate &&
                SearchCriteria.chkReadOnly == CheckState.Indeterminate &&
                SearchCriteria.chkSystem == CheckState.Indeterminate)
            {
                // Read by ShouldExamineFile for every candidate; when false, content-search mode
                // builds no FileInfo, so none of its date, size or attribute tests run.
                FileCriteriaSet = false;
            }
            else
            {
                FileCriteriaSet = true;
            }

            // exlude files based on search criteria
            while (progress < alInitialFiles.Count)
            {
                bwGetFilesToSearch.ReportProgress(-3, progress);

                // Any exception while handling one candidate, from decompression to attribute
                // reads, is recorded in Module.ErrorMsg and the loop moves to the next index, so
                // one unreadable entry does not end the run.
                try
                {
                    // check here for cancelation
                    if (bwGetFilesToSearch.CancellationPending)
                    {
                        return null;
                    }

                    // if for archives is only name search, name search
                    if (!SearchCriteria.chkFilename && SearchCriteria.chkArchives && CustomArchive.IsArchive(alInitialFiles[progress].ToString()))
                    {
                        // archive search
                        CustomArchive CustArch = new CustomArchive();
                        // Archives are expanded only in content searches (chkFilename off) with
                        // chkArchives on; in a name search an archive is tested by
                        // ShouldExamineFile like any other file. In this branch the archive itself
                        // is not added to alFiles, only its extracted files can be.
                        CustArch.Filepath = alInitialFiles[progress].ToString();

                        // Decompress
                        CustomExtractedFilesInfo ExtractedInfo = null;

                        // Formats are tried in this order, each gated by its own setting; a
                        // disabled format skips the archive entirely, and a file that IsArchive
                        // accepts but none of these tests match leaves ExtractedInfo null, so
                        // nothing is extracted.
                        if (CustomArchive.IsZip(alInitialFiles[progress].ToString()))
                        {
                            if (!Properties.Settings.Default.ArchiveZIP)
                            {
                                // The manual increment is needed because continue jumps past the
                                // increment at the bottom of the loop; without it the same index
                                // would be processed again and again.
                                progress++;
                                continue;
                            }
                            ExtractedInfo = CustArch.DecompressArchiveZip();
                        }
                        else if (CustomArchive.IsRar(alInitialFiles[progress].ToString()))
                        {
                            if (!Properties.Settings.Default.ArchiveRAR)
                            {
                                progress++;
                                continue;
                            }
                            ExtractedInfo = CustArch.DecompressArchiveRar();
                        }
                        else if (CustomArchive.IsGZip(alInitialFiles[progress].ToString()))
                        {
                            if (!Properties.Settings.Default.ArchiveGZIP)
                            {
                                progress++;
                                continue;
                            }
                            ExtractedInfo = CustArch.DecompressArchiveGZip();
                        }
                        else if (CustomArchive.IsBzip2(alInitialFiles[progress].ToString()))
                        {
                            if (!Properties.Settings.Default.ArchiveBZIP2)
                            {
                                progress++;
                                continue;
                            }
                            ExtractedInfo = CustArch.DecompressArchiveBzip2();
                        }
                        else if (CustomArchive.IsTar(alInitialFiles[progress].ToString()))
                        {
                            if (!Properties.Settings.Default.ArchiveTAR)
                            {
                                progress++;
                                continue;
                            }
                            ExtractedInfo = CustArch.DecompressArchiveTar();
                        }

                        // A null result means no extraction took place, and the archive
                        // contributes nothing to the list.
                        if (ExtractedInfo != null)
                        {
                            // excute the search in this folder, togethr with files in previous folders
                            StringArrayList alExtractedFilez = ExtractedInfo.UncompressedFiles;

                            // look if the file being parsed is a child of another extracted archive item
                            string compressedFilepath = alInitialFiles[progress].ToString();
                            // Defaults for an archive outside the temp area: both the displayed
                            // archive path and the outermost on-disk archive are the archive's own
                            // path.
                            string alteredPath = alInitialFiles[progress].ToString();

                            // if file is in a compressed folder
                            if (alInitialFiles[progress].ToString().StartsWith(CustomArchive.TempDirectoryPath))
                            {
                                // let's assume first occurence of the \\ is the start directroy of the extracted folder
                                int slashIndex = alInitialFiles[progress].ToString().IndexOf(@"\", CustomArchive.TempDirectoryPath.Length);
                                // For a nested archive, the first path segment after
                                // TempDirectoryPath names the extraction folder. With the temp
                                // root followed by x1\sub\in.zip, slashIndex points at the
                                // backslash after x1, parentFolder is the root plus x1, and the
                                // remainder \sub\in.zip is kept for the new path. If no backslash
                                // follows the root, IndexOf returns -1, Substring throws and the
                                // catch below logs the file.
                                string parentFolder = CustomArchive.TempDirectoryPath + alInitialFiles[progress].ToString().Substring(CustomArchive.TempDirectoryPath.Length, slashIndex - CustomArchive.TempDirectoryPath.Length);

                                // check to see if this is true
                                // do a linear search in Parent folders array of this folder
                                for (int c = 0; c < ExtractedFilesList.UnCompressedFilepaths.Count; c++)
                                {
                                    // The first recorded extracted file under that folder
                                    // identifies the outer archive; the search is linear, so its
                                    // cost grows with every file extracted so far, across runs.
                                    if (ExtractedFilesList.UnCompressedFilepaths[c].StartsWith(parentFolder))
                                    {
                                        // found the root of one of the subdirectories of archive
                                        // we need te relative directory part in order to get the relative path
                                        // and construct the new path based on root path and new subdirectory part
                                        // newCompressedPath = compressedRootPath + (oldCompressedPath - oldParentPath);
                                        compressedFilepath = ExtractedFilesList.CompressedFilepaths[c] + alInitialFiles[progress].ToString().Substring(slashIndex);
                                        // compressedFilepath becomes the outer archive's displayed
                                        // path plus the relative remainder, for example outer.zip
                                        // followed by \sub\in.zip, and alteredPath carries over
                                        // the outermost on-disk archive, so deep nesting still
                                        // maps to the file that was on the search path.
                                        alteredPath = ExtractedFilesList.InitialCompressedFilepaths[c];

                                        break;
                                    }
                                }
                            }

                            // Extracted files go right after the archive so the loop handles them
                            // next, and any archives among them are expanded in turn. Because each
                            // one is inserted at progress + 1, their order is reversed: a, b, c
                            // end up as c, b, a. The Add branch for the last index gives the same
                            // result as Insert at Count.
                            for (int c = 0; c < alExtractedFilez.Count; c++)
                            {
                                if (progress == alInitialFiles.Count - 1)
                                {
                                    alInitialFiles.Add(alExtractedFilez[c]);
                                }
                                else
                                {
                                    alInitialFiles.Insert(progress + 1, alExtractedFilez[c]);
                                }
                                // The three lists are appended together, so one index links an
                                // extracted temp path to its displayed archive path and its
                                // outermost archive; the lookup above depends on them staying the
                                // same length.
                                ExtractedFilesList.CompressedFilepaths.Add(compressedFilepath);
                                ExtractedFilesList.UnCompressedFilepaths.Add(alExtractedFilez[c]);
                                ExtractedFilesList.InitialCompressedFilepaths.Add(alteredPath);
                            }
                        }
                    }
                    else if (ShouldExamineFile(alInitialFiles[progress].ToString(), SearchCriteria, alRegexPatterns))
                    {
                        // Ordinary candidates, and archives in name searches, are kept only when
                        // every filter in ShouldExamineFile passes.
                        alFiles.Add(alInitialFiles[progress].ToString());
                    }
                }
                catch (Exception ex)
                {
                    // I dont want to break loop foe only 1 not found or unable to comprehend file
                    Module.ErrorMsg += 
                        TranslateHelper.Translate("Error could not examine File") + " : " + 
                        alInitialFiles[progress].ToString() + "\n\n" + ex.Message + "\n\n";
                }

                // Single increment point for the normal path and the catch; the archive skips
                // above increment on their own.
                progress++;
            }

            return alFiles;
        }

        /// <summary>
        /// Turns a wildcard list into regex text: the text is escaped first, and the escaped forms
        /// \? and \* are then turned into a one-character and an any-length wildcard. Provided
        /// Module.RegexEscape escapes these characters with a backslash, "*.txt" becomes .*\.txt
        /// and "a?.log" becomes a.{1}\.log. The caller splits the result on semicolons.
        /// </summary>
        public static string ReplaceWildcards(string str)
        {
            str = Module.RegexEscape(str);
            str = str.Replace("\\?", ".{1}").Replace("\\*", ".*");
            return str;
        }
        /// <summary>
        /// Decides whether one candidate path goes into the search list. The name test runs first
        /// and returns before any disk access. Then, inside a try whose finally forces a garbage
        /// collection, it applies date-range, older-than, size and attribute tests (the last two
        /// for files only) and the backup-extension rule. Last come either the binary and document
        /// rules for content searches or an immediate true for name searches. alRegexFilePattern
        /// must be index-aligned with SearchCriteria.SearchFilePatterns.
        /// </summary>
        public static bool ShouldExamineFile(string file, SearchCriteria SearchCriteria, ArrayList alRegexFilePattern)
        {
            bool bRet = false;

            // get filename
            string filename = Path.GetFileName(file);

            // check filename extension
            if (alRegexFilePattern.Count == 0)
            {
                // No patterns means every name passes the name test.
                bRet = true;
            }

            // check against regex criteria
            for (int c = 0; c < alRegexFilePattern.Count; c++)
            {
                // Pairs each compiled regex with its source pattern by index, which holds only if
                // the regex list was built from this same criteria object in the same order.
                SearchFilePattern SearchFilePattern = SearchCriteria.SearchFilePatterns[c];

                Regex RegexName = (Regex)alRegexFilePattern[c];

                    // Only the file name is tested, not the full path.
                    bool bFound = RegexName.IsMatch(filename);
                    // Include patterns (operation 0, or raw regex 2) are combined with OR: one
                    // match sets bRet, and later non-matching includes do not reset it, so with
                    // "*.txt" and "*.log" the name a.log passes on the second pattern.
                    if (SearchFilePattern.operation == 0 || SearchFilePattern.operation == 2)
                    {
                        // is must
                        if (bFound)
                        {
                            bRet = true;
                        }
                    }
                    else if (SearchFilePattern.operation == 1)
                    {
                        // mustnt
                        if (bFound)
                        {
                            // An exclusion match rejects the name outright and stops the scan, so
                            // it wins over includes before and after it; with only exclusion
                            // patterns bRet never becomes true and no name passes.
                            bRet = false;
                            break;
                        }
                    }
            } // end for c

            // This rejection returns before the try block, so the forced collection in finally
            // does not run for it.
            if (!bRet)
            {
                return bRet;
            }

            // FileClass and DirectoryInfo
            FileInfo fInfo = null;
            DirectoryInfo dInfo = null;
            try
            {
            // This would be faster with GetFileSystemEntries and then iterating on that
            if (SearchCriteria.chkFilename)
            {
                // Name searches test the path as an existing file or an existing directory; a path
                // that is neither gets no info object and skips every date, size and attribute
                // test.
                if (File.Exists(file))
                {
                    fInfo = new FileInfo(file);
                }
                else if (Directory.Exists(file))
                {
                    dInfo = new DirectoryInfo(file);
                }
            }
            else
            {
                // Content searches look up file metadata only when a date, size or attribute
                // filter is active, which saves one file-system query per candidate otherwise.
                if (FileCriteriaSet)
                {
                    fInfo = new FileInfo(file);
                }
            }

            // Date-range test, inclusive at both ends: indexes 0 to 2 reject a timestamp before
            // datDateFrom or after datDateTo, and indexes 3 to 5 reject one inside the range. With
            // a range from a week ago to now, a file last written yesterday passes OLDER_MODIFIED
            // and fails NOT_OLDER_MODIFIED. A cmbFileDate outside 0 to 5 applies no date test.
            if (fInfo != null)
            {

                // check date options
                // if date is set to last used, search in file created not lastmodified

                // the comparison of dates is done up to miliseconds
                // what does file.lastwritetime and others 
                // mean when are on a network, for that filesystem os does not save miliseconds?

                if (SearchCriteria.chkDateBetween == CheckState.Checked)
                {
                    // use filedate criteria combobox
                    if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_MODIFIED)
                    {
                        // filemod

                        // if < dateFrom or > dateTo return false
                        if (fInfo.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                            fInfo.LastWriteTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_CREATED)
                    {
                        // created
                        if (fInfo.CreationTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                        fInfo.CreationTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_ACCESSED)
                    {
                        // accessed
                        if (fInfo.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                        fInfo.LastAccessTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_MODIFIED)
                    {
                        // filemod
                        if (fInfo.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            fInfo.LastWriteTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            // The inverted variants need both bounds to hold before rejecting, so
                            // a timestamp exactly equal to datDateFrom or datDateTo is rejected.
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_CREATED)
                    {
                        // created
                        if (fInfo.CreationTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            fInfo.CreationTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_ACCESSED)
                    {
                        // accessed
                        if (fInfo.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            fInfo.LastAccessTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            return false;
                        }
                    }
                } // end date Check State

            }
            else if (dInfo != null)
            {
                // directories only of interest to filemod, created, accessed
                // check date options
                // if date is set to last used, search in file created not lastmodified

                // the comparison of dates is done up to miliseconds
                // what does file.lastwritetime and others 
                // mean when are on a network, for that filesystem os does not save miliseconds?

                if (SearchCriteria.chkDateBetween == CheckState.Checked)
                {
                    // use filedate criteria combobox
                    if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_MODIFIED)
                    {
                        // filemod

                        // if < dateFrom or > dateTo return false
                        if (dInfo.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                            dInfo.LastWriteTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            // Directories get the same range test against their own timestamps;
                            // only the size and attribute tests further down exclude them.
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_CREATED)
                    {
                        // created
                        if (dInfo.CreationTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                        dInfo.CreationTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_ACCESSED)
                    {
                        // accessed
                        if (dInfo.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) < 0 ||
                        dInfo.LastAccessTime.CompareTo(SearchCriteria.datDateTo) > 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_MODIFIED)
                    {
                        // filemod
                        if (dInfo.LastWriteTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            dInfo.LastWriteTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_CREATED)
                    {
                        // created
                        if (dInfo.CreationTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            dInfo.CreationTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_ACCESSED)
                    {
                        // accessed
                        if (dInfo.LastAccessTime.CompareTo(SearchCriteria.datDateFrom) >= 0 &&
                            dInfo.LastAccessTime.CompareTo(SearchCriteria.datDateTo) <= 0)
                        {
                            return false;
                        }
                    }
                } // end date Check State

            }
            // Older-than test: dtCrit is now minus nudDateOlderThan units, and only the timestamp
            // chosen by cmbFileDate is compared with it.
            if (fInfo != null)
            {

                // check date older options

                if (SearchCriteria.chkDateOlderThan == CheckState.Checked)
                {
                    // files older than criteria expects
                    DateTime dtCrit = DateTime.Now;
                    int olderCount = SearchCriteria.nudDateOlderThan;

                    if (SearchCriteria.cmbDateOlderType == (int)eTimeType.MINUTES)
                    {
                        // TimeSpan(hours, minutes, seconds), so this subtracts olderCount minutes.
                        dtCrit = dtCrit.Subtract(new TimeSpan(0, olderCount, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.HOURS)
                    {
                        // The same three-argument constructor with olderCount in the hours slot.
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.DAYS)
                    {
                        // The four-argument TimeSpan takes days first, so 2 moves the cutoff 48
                        // hours before now.
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount, 0, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.WEEKS)
                    {
                        // Weeks are 7-day blocks: 3 weeks subtract 21 days.
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount * 7, 0, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.MONTHS)
                    {
                        // Calendar arithmetic, so month lengths vary; AddMonths clamps to the last
                        // valid day, so a cutoff taken on the 31st lands on the 30th or earlier in
                        // a shorter month.
                        dtCrit = dtCrit.AddMonths(-olderCount);
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.YEARS)
                    {
                        dtCrit = dtCrit.AddYears(-olderCount);
                    }

                    // use filedate criteria combobox
                    if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_MODIFIED)
                    {
                        // filemod
                        if (fInfo.LastWriteTime.CompareTo(dtCrit) < 0)
                        {
                            // OLDER_* rejects a timestamp before the cutoff, so it keeps items
                            // changed within the period: with 2 days, a file last written 3 days
                            // ago is rejected here and kept by NOT_OLDER_MODIFIED.
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_CREATED)
                    {
                        // created
                        if (fInfo.CreationTime.CompareTo(dtCrit) < 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_ACCESSED)
                    {
                        // accessed
                        if (fInfo.LastAccessTime.CompareTo(dtCrit) < 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_MODIFIED)
                    {
                        // filemod

                        if (!(fInfo.LastWriteTime.CompareTo(dtCrit) < 0))
                        {
                            // The NOT_OLDER_* variants keep only timestamps strictly before the
                            // cutoff; one equal to dtCrit is rejected.
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_CREATED)
                    {
                        // created
                        if (!(fInfo.CreationTime.CompareTo(dtCrit) < 0))
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_ACCESSED)
                    {
                        // accessed
                        if (!(fInfo.LastAccessTime.CompareTo(dtCrit) < 0))
                        {
                            return false;
                        }
                    }

                } // end yougetimghere
            }
            else if (dInfo != null)
            {

                // check date older options

                if (SearchCriteria.chkDateOlderThan == CheckState.Checked)
                {
                    // files older than criteria expects
                    DateTime dtCrit = DateTime.Now;
                    // Same cutoff arithmetic and comparisons as for files, applied to the
                    // directory's own timestamps.
                    int olderCount = SearchCriteria.nudDateOlderThan;

                    if (SearchCriteria.cmbDateOlderType == (int)eTimeType.MINUTES)
                    {
                        dtCrit = dtCrit.Subtract(new TimeSpan(0, olderCount, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.HOURS)
                    {
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.DAYS)
                    {
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount, 0, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.WEEKS)
                    {
                        dtCrit = dtCrit.Subtract(new TimeSpan(olderCount * 7, 0, 0, 0));
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.MONTHS)
                    {
                        dtCrit = dtCrit.AddMonths(-olderCount);
                    }
                    else if (SearchCriteria.cmbDateOlderType == (int)eTimeType.YEARS)
                    {
                        dtCrit = dtCrit.AddYears(-olderCount);
                    }

                    // use filedate criteria combobox
                    if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_MODIFIED)
                    {
                        // filemod
                        if (dInfo.LastWriteTime.CompareTo(dtCrit) < 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_CREATED)
                    {
                        // created
                        if (dInfo.CreationTime.CompareTo(dtCrit) < 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.OLDER_ACCESSED)
                    {
                        // accessed
                        if (dInfo.LastAccessTime.CompareTo(dtCrit) < 0)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_MODIFIED)
                    {
                        // filemod

                        if (!(dInfo.LastWriteTime.CompareTo(dtCrit) < 0))
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_CREATED)
                    {
                        // created
                        if (!(dInfo.CreationTime.CompareTo(dtCrit) < 0))
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileDate == (int)eDateOlderType.NOT_OLDER_ACCESSED)
                    {
                        // accessed
                        if (!(dInfo.LastAccessTime.CompareTo(dtCrit) < 0))
                        {
                            return false;
                        }
                    }

                } // end yougetimghere
            }

            // Size limits apply only to files; directories in name searches are never measured.
            if (fInfo != null)
            {

                // check Size options

                if (SearchCriteria.chkSizeMaximum == CheckState.Checked)
                {

                    if (SearchCriteria.cmbFileSizeMaximum == 0)
                    {


                        // Unit index 0 measures kilobytes of 1024 bytes with decimal division, so
                        // fractions count: a 1536-byte file is 1.5 KB, fails a maximum of 1 and
                        // passes a maximum of 2. Unit indexes other than 0 and 1 apply no limit.
                        decimal size = (decimal)fInfo.Length / 1024;
                        if (size > SearchCriteria.nudSizeMaximum)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileSizeMaximum == 1)
                    {
                        // Megabytes of 1048576 bytes; a 3 MB limit admits a file of exactly
                        // 3145728 bytes, since only a strictly larger size fails.
                        decimal size = (decimal)fInfo.Length / 1048576;
                        if (size > SearchCriteria.nudSizeMaximum)
                        {
                            return false;
                        }
                    }
                }

                // check for min size
                if (SearchCriteria.chkSizeMinimum == CheckState.Checked)
                {

                    if (SearchCriteria.cmbFileSizeMinimum == 0)
                    {
                        // The minimum works the same way; a size equal to nudSizeMinimum passes
                        // because only strictly smaller sizes fail.
                        decimal size = (decimal)fInfo.Length / 1024;
                        if (size < SearchCriteria.nudSizeMinimum)
                        {
                            return false;
                        }
                    }
                    else if (SearchCriteria.cmbFileSizeMinimum == 1)
                    {
                        decimal size = (decimal)fInfo.Length / 1048576;
                        if (size < SearchCriteria.nudSizeMinimum)
                        {
                            return false;
                        }
                    }
                }

            }
            // check attributes
            if (fInfo != null)
            {
                // Attribute filters are tri-state: Indeterminate ignores the attribute, Checked
                // requires it and Unchecked forbids it. Each check reads the attributes from disk
                // again through File.GetAttributes.
                if (SearchCriteria.chkArchive != CheckState.Indeterminate)
                {
                    bool FileArchive = (File.GetAttributes(file) & FileAttributes.Archive) == FileAttributes.Archive;
                    // Only Checked or Unchecked reach this comparison, so a file with the Archive
                    // bit fails when the box is Unchecked and one without it fails when the box is
                    // Checked.
                    if (CheckStateToBool(SearchCriteria.chkArchive) != FileArchive)
                    {
                        return false;
                    }
                }
                if (SearchCriteria.chkCompressed != CheckState.Indeterminate)
                {
                    bool FileCompressed = (File.GetAttributes(file) & FileAttributes.Compressed) == FileAttributes.Compressed;
                    if (CheckStateToBool(SearchCriteria.chkCompressed) != FileCompressed)
                    {
                        return false;
                    }
                }
                if (SearchCriteria.chkEncrypted != CheckState.Indeterminate)
                {
                    bool FileEncrypted = (File.GetAttributes(file) & FileAttributes.Encrypted) == FileAttributes.Encrypted;
                    if (CheckStateToBool(SearchCriteria.chkEncrypted) != FileEncrypted)
                    {
                        return false;
                    }
                }
                if (SearchCriteria.chkHidden != CheckState.Indeterminate)
                {
                    bool FileHidden = (File.GetAttributes(file) & FileAttributes.Hidden) == FileAttributes.Hidden;
                    if (CheckStateToBool(SearchCriteria.chkHidden) != FileHidden)
                    {
                        return false;
                    }
                }
                if (SearchCriteria.chkReadOnly != CheckState.Indeterminate)
                {
                    bool FileReadOnly = (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    if (CheckStateToBool(SearchCriteria.chkReadOnly) != FileReadOnly)
                    {
                        return false;
                    }
                }
                if (SearchCriteria.chkSystem != CheckState.Indeterminate)
                {
                    bool FileSystem = (File.GetAttributes(file) & FileAttributes.System) == FileAttributes.System;
                    if (CheckStateToBool(SearchCriteria.chkSystem) != FileSystem)
                    {
                        return false;
                    }
                }
            }

            // skip backup files
            if (SettingsHelper.DoNotSearchBackupFiles)
            {
                // Applies in both search modes and to directories, matching the end of the full
                // path.
                if (file.EndsWith(SettingsHelper.BackupFilesExtension))
                {
                    return false;
                }
            }

            // Content searches apply the split-archive, document and binary rules; name searches
            // skip them and accept right away.
            if (!SearchCriteria.chkFilename)
            {
                #region dont Search in Parts Compressed Files
                if (SearchCriteria.chkArchives)
                {
                    // do not search parts of compressed files
                    // as they will be searched when joining them outside a folder
                    if (regex_compressed_part_file.IsMatch(file))
                    {
                        // Applies only when chkArchives is on; otherwise such pieces go through
                        // the binary rule below like any other file.
                        return false;
                    }
                }
                #endregion

                #region Dont Search It Microsoft Word
                // With chkMicrosoftWord on, a file with one of the FileIsDocument extensions
                // passes here and bypasses the binary test below.
                if (SearchCriteria.chkMicrosoftWord && FileIsDocument(file))
                {
                }
                #endregion
                #region Search In Binary Files
                else if (SearchCriteria.chkBinary)
                {
                    // With chkBinary on every file is kept; binary ones are also recorded in the
                    // shared BinaryFilesHelper.BinaryFiles list, which this method only appends
                    // to.
                    if (BinaryFilesHelper.FileIsBinary(file))
                    {
                        BinaryFilesHelper.BinaryFiles.Add(file);
                    }
                }
                #endregion
                else if (!SearchCriteria.chkBinary && BinaryFilesHelper.FileIsBinary(file))
                {
                    // When neither the document nor the binary option lets it through, a file that
                    // FileIsBinary flags is dropped.
                    return false;
                }
            }
            else if (SearchCriteria.chkFilename)
            {
                // A name search has passed every filter by this point.
                return true;
            }
            }
            finally
            {
                // Runs on every return inside the try, so each candidate that passes the name test
                // triggers a full collection and a wait for pending finalizers.
                fInfo = null;
                dInfo = null;
                // Do a GC on each thread
                GC.Collect();
                // Wait for the finalizer - only if necessary
                GC.WaitForPendingFinalizers();
            }

            // Reached only in content searches, and bRet is true here because a failed name test
            // returned earlier.
            return bRet;
        }
        /// <summary>
        /// Indeterminate and Unchecked both give false, so a caller must test for Indeterminate
        /// first when it means "ignore".
        /// </summary>
        public static bool CheckStateToBool(CheckState chkstate)
        {
            if (chkstate == CheckState.Checked) return true;
            else return false;
        }
        /// <summary>
        /// Collects candidate paths from every include path into InitialFiles, then copies into a
        /// new list those not under any exclude prefix and not already in alFiles. An error on one
        /// include path is logged and the next path is tried; cancellation, or anything throwing
        /// outside those per-path handlers, returns null.
        /// </summary>
        private static ArrayList GetInitialFilesToSearch(BackgroundWorker bwGetFilesToSearch, SearchCriteria SearchCriteria, ArrayList alFiles)
        {
            ArrayList alInitialFiles = new ArrayList();
            // Reset here because GetFilesFromDirectory appends to this static list; otherwise
            // paths from the previous run would be searched again.
            InitialFiles = new ArrayList();

            // When searching in Files and Directories search for them as well in addition to Directory Fileslist needed
            string[] strFilez = null;

            try
            {
                // get all files from search paths
                int c = 0;
                while (c < SearchCriteria.alSearchIncludePaths.Count)
                {
                    try
                    {
                        if (bwGetFilesToSearch.CancellationPending)
                        {
                            return null;
                        }

                        // An include path that names an existing file is taken as it is, and the
                        // name filters reach it only later in ShouldExamineFile.
                        if (File.Exists(SearchCriteria.alSearchIncludePaths[c].ToString()))
                        {
                            // you gotta look some time in your life if single included path
                            // is actually a file already
                            InitialFiles.Add(SearchCriteria.alSearchIncludePaths[c].ToString());
                        }
                        else
                        // directories
                        {
                            {
                                // The recursive walk honours subDirectoryDepth (0 means unlimited)
                                // and the name-search flags that decide whether files, directories
                                // or both are listed.
                                if (SearchCriteria.chkSubdirectories)
                                {
                                    // get recursive files from root folder
                                    try
                                    {
                                        GetFilesFromDirectory(SearchCriteria.alSearchIncludePaths[c].ToString(), bwGetFilesToSearch,
                                            0, SearchCriteria.subDirectoryDepth, SearchCriteria.chkFilename, SearchCriteria.chkFilenameFile, SearchCriteria.chkFilenameDirectory);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors at the root of the walk are logged here with the
                                        // include path; deeper errors are logged by
                                        // GetFilesFromDirectory for the subdirectory concerned.
                                        Module.ErrorMsg +=
                                            TranslateHelper.Translate("Error could not get List of Files of Directory : ") +
                                            SearchCriteria.alSearchIncludePaths[c].ToString() + "\n\n" + ex.Message + "\n\n";
                                    }

                                }
                                else
                                {
                                    // Without recursion only the directory's own files are listed,
                                    // unless a name search leaves files out; subdirectories are
                                    // not listed in this mode.
                                    if (!SearchCriteria.chkFilename ||
                                        SearchCriteria.chkFilename && SearchCriteria.chkFilenameFile)
                                    {
                                        strFilez =
                            Directory.GetFiles(SearchCriteria.alSearchIncludePaths[c].ToString(), "*.*",
                            SearchOption.TopDirectoryOnly);
                                        for (int i = 0; i <= strFilez.GetUpperBound(0); i++)
                                        {
                                            InitialFiles.Add(strFilez[i]);
                                        }
                                    }
                                    // In a name search that includes directories, the include
                                    // directory itself becomes a candidate, whereas the recursive
                                    // walk lists subdirectories but not the root.
                                    if (SearchCriteria.chkFilename && SearchCriteria.chkFilenameDirectory)
                                    {
                                        // if is only in filenames and directory names then
                                        // add also directory, that can be used in 
                                        // indexof searches and regex atc
                                        InitialFiles.Add(SearchCriteria.alSearchIncludePaths[c].ToString());
                                    }
                                }
                            }
                        }


                        if (bwGetFilesToSearch.CancellationPending)
                        {
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches errors such as a missing or inaccessible include path, so the
                        // remaining include paths are still walked.
                        Module.ErrorMsg += TranslateHelper.Translate("Error could not get List of Files of Directory : ") + SearchCriteria.alSearchIncludePaths[c].ToString() + "\n\n" + ex.Message + "\n\n";
                    }
                    c++;
                }

                // look to exthlude files that are in the excluded folders criteria
                for (int i = 0; i < InitialFiles.Count; i++)
                {
                    if (bwGetFilesToSearch.CancellationPending)
                    {
                        return null;
                    }

                    // Set when the path lies under any excluded prefix.
                    bool bBreaAway = false;

                    for (int z = 0; z < SearchCriteria.alSearchExcludePaths.Count; z++)
                    {
                        // Exclusion is a case-insensitive prefix test on the whole path.
                        string fpath = (InitialFiles[i].ToString().ToLower());
                        if (fpath.StartsWith(SearchCriteria.alSearchExcludePaths[z].ToString().ToLower()))
                        {
                            bBreaAway = true;
                            break;
                        }
                    }

                    // ArrayList.IndexOf relies on Equals, which for strings is an ordinal,
                    // case-sensitive comparison.
                    if (!bBreaAway && alFiles.IndexOf(InitialFiles[i]) < 0)
                    {
                        alInitialFiles.Add(InitialFiles[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-path handlers aborts the whole walk with null.
                Module.ErrorMsg += TranslateHelper.Translate("Error could not get list of files to search\nException :") + ex.Message + "\n\n";
                return null;
            }
            return alInitialFiles;
        }
        /// <summary>
        /// Recursively appends to InitialFiles the files of path and, up to maxDepth levels below
        /// the first call, its subdirectories and their files; currentDepth is the level of path, 0
        /// at the root, and maxDepth 0 means no limit. filesearch marks a name search, where
        /// filenames and directories choose what is listed; in a content search files are always
        /// listed and directories never.
        /// </summary>
        private static void GetFilesFromDirectory(string path, BackgroundWorker bwGetFilesToSearch, int currentDepth, int maxDepth,
            bool filesearch, bool filenames, bool directories)
        {
            // Reports the directory being entered with code -1.
            bwGetFilesToSearch.ReportProgress(-1, path);

            // write files from current directory
            if (!filesearch || filesearch & filenames)
            {
                // Top-level listing only, since the recursion below handles deeper levels; an
                // exception here propagates to the caller, which logs it under this path.
                string[] strFilez =
                    Directory.GetFiles(path, "*.*",
                    SearchOption.TopDirectoryOnly);
                for (int c = 0; c <= strFilez.GetUpperBound(0); c++)
                {
                    InitialFiles.Add(strFilez[c]);
                }
            }

            // return if thread should cancel all loading
            if (bwGetFilesToSearch.CancellationPending)
            {
                return;
            }

            // traversing on tree
            currentDepth++;

            // if depth hasnt been reached, proced to subsequence
            // or if max depth is untill as long as posible then dont break
            if (maxDepth == 0 || !(currentDepth > maxDepth))
            {
                // With maxDepth 1, the root call raises currentDepth to 1 and lists and enters its
                // subdirectories; each of those raises it to 2, which exceeds the limit, so their
                // own subdirectories are neither listed nor entered. The files of the root and of
                // its direct subdirectories are collected.
                string[] strDirectories = Directory.GetDirectories(path);

                for (int c = 0; c <= strDirectories.GetUpperBound(0); c++)
                {

                    // return if thread should cancel all loading
                    if (bwGetFilesToSearch.CancellationPending)
                    {
                        return;
                    }
                    // write only folders
                    if (filesearch && directories)
                    {
                        // Directories become candidates only in name searches that include
                        // directories.
                        InitialFiles.Add(strDirectories[c]);
                    }

                    // if depth hasnt been reached, proced to subsequence
                    // or if max depth is untill as long as posible then dont break
                    // with all the break checks we cant miss
                    if (maxDepth == 0 || !(currentDepth > maxDepth))
                    {
                        try
                        {
                            // Errors in one subtree are logged per subdirectory, so its siblings
                            // are still walked.
                            GetFilesFromDirectory(strDirectories[c], bwGetFilesToSearch,
                                currentDepth, maxDepth, filesearch, filenames, directories);
                        }
                        catch (Exception ex)
                        {
                            Module.ErrorMsg += TranslateHelper.Translate("Error could not get List of Files of Directory : ") + strDirectories[c].ToString() + "\n\n" + ex.Message + "\n\n";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the current criteria match the search item just before the current one
        /// in the project. It compares include and exclude paths in order by exact text, every
        /// date, size, attribute and mode setting, and each name pattern by operation and value.
        /// Returns false when there is no main form or the current item is the first.
        /// </summary>
        public static bool FileListSameAsPrevious()
        {
            if (frmMain.Instance == null) return false;
            if (frmMain.Instance.SearchItemIndex == 0) return false;

            SearchCriteria curSearchCrit = SearchProject.Instance.CurrentSearchCriteria;
            // SearchItemIndex - 1 is the preceding item; index 0 returned above, so this is at
            // least 0.
            SearchCriteria prevSearchCrit = SearchProject.Instance.SearchItems[frmMain.Instance.SearchItemIndex - 1];

            // Counts are compared first so the paired loops below can index both lists alike.
            if (prevSearchCrit.alSearchIncludePaths.Count != curSearchCrit.alSearchIncludePaths.Count) return false;
            if (prevSearchCrit.alSearchExcludePaths.Count != curSearchCrit.alSearchExcludePaths.Count) return false;

            // Ordinal, case-sensitive and order-sensitive: the same paths in another order or
            // casing count as different.
            for (int c = 0; c < prevSearchCrit.alSearchExcludePaths.Count; c++)
            {
                if (prevSearchCrit.alSearchExcludePaths[c].ToString() != curSearchCrit.alSearchExcludePaths[c].ToString()) return false;
            }

            for (int c = 0; c < prevSearchCrit.alSearchIncludePaths.Count; c++)
            {
                if (prevSearchCrit.alSearchIncludePaths[c].ToString() != curSearchCrit.alSearchIncludePaths[c].ToString()) return false;
            }

            // also by dates archives etc

            if (prevSearchCrit.chkArchive != curSearchCrit.chkArchive ||
                    prevSearchCrit.chkCompressed != curSearchCrit.chkCompressed ||
                    prevSearchCrit.chkDateBetween != curSearchCrit.chkDateBetween ||
                    prevSearchCrit.chkDateOlderThan != curSearchCrit.chkDateOlderThan ||
                    prevSearchCrit.chkEncrypted != curSearchCrit.chkEncrypted ||
                    prevSearchCrit.chkHidden != curSearchCrit.chkHidden ||
                    prevSearchCrit.chkReadOnly != curSearchCrit.chkReadOnly ||
                    prevSearchCrit.chkSearchInResultFilesOnly != curSearchCrit.chkSearchInResultFilesOnly ||
                    prevSearchCrit.chkSizeMaximum != curSearchCrit.chkSizeMaximum ||
                    prevSearchCrit.chkSizeMinimum != curSearchCrit.chkSizeMinimum ||
                    prevSearchCrit.chkSubdirectories != curSearchCrit.chkSubdirectories ||
                    prevSearchCrit.chkSystem != curSearchCrit.chkSystem ||
                    prevSearchCrit.subDirectoryDepth != curSearchCrit.subDirectoryDepth ||
                    prevSearchCrit.chkFilename != curSearchCrit.chkFilename ||
                    prevSearchCrit.chkFilenameFile != curSearchCrit.chkFilenameFile ||
                    prevSearchCrit.chkFilenameDirectory != curSearchCrit.chkFilenameDirectory ||
                    prevSearchCrit.chkArchives != curSearchCrit.chkArchives ||
                    prevSearchCrit.chkBinary != curSearchCrit.chkBinary ||
                    prevSearchCrit.chkMicrosoftWord != curSearchCrit.chkMicrosoftWord ||
                    prevSearchCrit.cmbDateOlderType != curSearchCrit.cmbDateOlderType ||
                    prevSearchCrit.cmbFileDate != curSearchCrit.cmbFileDate ||
                    prevSearchCrit.cmbFileSizeMaximum != curSearchCrit.cmbFileSizeMaximum ||
                    prevSearchCrit.cmbFileSizeMinimum != curSearchCrit.cmbFileSizeMinimum ||
                    prevSearchCrit.datDateFrom != curSearchCrit.datDateFrom ||
                    prevSearchCrit.datDateTo != curSearchCrit.datDateTo ||
                    prevSearchCrit.nudDateOlderThan != curSearchCrit.nudDateOlderThan ||
                    prevSearchCrit.nudSizeMaximum != curSearchCrit.nudSizeMaximum ||
                    prevSearchCrit.nudSizeMinimum != curSearchCrit.nudSizeMinimum ||
                    prevSearchCrit.SearchFilePatterns.Count != curSearchCrit.SearchFilePatterns.Count)
            {
                // Any difference in a filter, the recursion depth or the number of name patterns
                // ends the comparison.
                return false;
            }


            // Patterns are compared pairwise by position, on both operation and value text.
            for (int c = 0; c < prevSearchCrit.SearchFilePatterns.Count; c++)
            {
                if (prevSearchCrit.SearchFilePatterns[c].operation != curSearchCrit.SearchFilePatterns[c].operation ||
                    prevSearchCrit.SearchFilePatterns[c].value != curSearchCrit.SearchFilePatterns[c].value)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// True for 14 office and document extensions, compared case-insensitively with the leading
        /// dot; a path with no extension yields an empty string and returns false.
        /// </summary>
        public static bool FileIsDocument(string filepath)
        {
            string extension = Path.GetExtension(filepath);

            if (extension.Equals(".doc", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".docx", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".dot", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".pdf", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".rtf", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".odt", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".ppt", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".pptx", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".pps", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".ppsx", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".odp", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".xls", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".xlsx", StringComparison.InvariantCultureIgnoreCase) ||
                extension.Equals(".ods", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Three parallel lists indexed together, one entry per extracted file. CompressedFilepaths
    /// holds the archive path shown for the file, which for a nested archive is the outer archive
    /// path followed by the inner one's relative path. UnCompressedFilepaths holds the extracted
    /// temp path, and InitialCompressedFilepaths the outermost archive on disk.
    /// </summary>
    public class ExtractedFilesList
    {
        // this list means : original compressed file, unextracted file, initial compressed file
        public StringArrayList CompressedFilepaths = new StringArrayList();
        public StringArrayList UnCompressedFilepaths = new StringArrayList();
        public StringArrayList InitialCompressedFilepaths = new StringArrayList();
    }
}
