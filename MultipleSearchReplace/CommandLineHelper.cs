/*
 * Runs the program from the command line. ExecuteSearch turns the arguments into
 * CommandLineArgument records and builds one SearchCriteria per run: a fresh one, or each search
 * item of a loaded project with the switches laid over it. It hands each criteria object to
 * ExecuteSearchReplace and, when that succeeds, to ExecuteActions. SearchFiles does the matching
 * itself: it compiles one Regex per search term and reads each candidate file as one or more text
 * parts (a name, plain text, or header, footer, body, shape and cell texts through late-bound COM
 * automation). It then records the matches with their positions and contexts and drops matches and
 * files by position, page, count and global index filters, leaving the survivors in
 * SearchResultFiles for the replace step and the actions. Errors go through ShowCommandError,
 * which gathers them into Module.ErrorMsg while the main window exists and writes them to the
 * console otherwise.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using ICSharpCode.SharpZipLib.Zip;

namespace MultipleSearchReplace
{
	public class CommandLineHelper
	{
		/// <summary>
		/// Set by each constructor call, so it refers to the most recently constructed helper; it
		/// is null before the first one.
		/// </summary>
		public static CommandLineHelper Instance=null;

		/// <summary>
		/// Instance is assigned first, before the settings are initialized and a SearchProject is
		/// made, so it is already set while both of those calls run.
		/// </summary>
		public CommandLineHelper()
		{
			Instance=this;
			SettingsHelper.Initialize();
			// The replace records its backup files in the project; a project file replaces it.
			new SearchProject();
		}

		/// <summary>
		/// With the main window open, the translated message and the exception's Message are
		/// appended to Module.ErrorMsg, each followed by a blank line, and nothing is printed.
		/// Otherwise the untranslated text and the full ex.ToString(), stack trace included, go to
		/// the console. Callers that want a translated console message translate str before passing
		/// it, as ExecuteSearch does.
		/// </summary>
		public void ShowCommandError (string str,Exception ex)
		{
			// In the main window the errors of a search are gathered and shown when it ends.
			if (frmMain.Instance!=null) { Module.ErrorMsg+=TranslateHelper.Translate(str)+"\n\n"+ex.Message+"\n\n"; return; }
			Console.WriteLine ("Error : "+str+"\n\n"+ex.ToString());

		}
		/// <summary>
		/// Same routing as the overload above, without exception details: Module.ErrorMsg when
		/// frmMain.Instance is set, else one console line starting with "Error : ".
		/// </summary>
		public void ShowCommandError (string str)
		{
			if (frmMain.Instance!=null) { Module.ErrorMsg+=TranslateHelper.Translate(str)+"\n\n"; return; }
			Console.WriteLine ("Error : "+str);
		}

		/// <summary>
		/// Works in three stages: every argument is parsed into cas, the optional project is
		/// checked and loaded, then one criteria object per item is built, searched, replaced and
		/// acted on. Any exception not handled further in falls to the catch at the end, which
		/// prints the usage and the error.
		/// </summary>
		public void ExecuteSearch (string[] args)
		{

			try
			{
				CommandLineArgumentCollection cas=new CommandLineArgumentCollection();
				int i;

				// Each raw argument becomes one entry in the same order, so later stages can rely
				// on position: switches are applied in turn, and each /search collects the
				// modifiers that follow it.
				for (i=0;i<=args.GetUpperBound(0);i++)
				{
					cas.Add(ParseArgument(args[i]));

				}
				string Project="";
				// The loop has no break, so with several /project switches the last one is used.
				for (i=0;i<cas.Count;i++)
				{
					if (cas[i].Name=="/project")
					{
						Project=cas[i].Value;
					}
				}

			    // Only the first argument is checked here, before any project is loaded;
			    // ParseArgument lowercases colonless switches, so /HELP matches too. A /help in
			    // another position is caught in the switch loop below, after the project has been
			    // loaded.
			    if (cas[0].Name=="" && cas[0].Value=="/help")
				    {
						DisplayUsageMessage();
					    System.Windows.Forms.Application.Exit();
					    return;
				    }

				// A named project file that does not exist stops the run before anything is
				// searched: the usage is printed, then the error.
				if (Project!="" && !File.Exists(Project))
				{
					DisplayUsageMessage();
					ShowCommandError(TranslateHelper.Translate("Error project file does not exist ! File : ")+Project);					
					return;
				}

				if (Project!="")
				{
					try
					{
						// The loop below reads its items from SearchProject.Instance, so the load
						// has to finish before ItemCount is taken. A load failure ends the run
						// with the usage and the exception.
						SearchProjectFileHelper.LoadProject(Project,true);
					}
					catch (Exception ex)
					{
						DisplayUsageMessage();
						ShowCommandError(TranslateHelper.Translate("Error could not load project"),ex);					
						return;

					}
				}

				// With a project, each of its search items runs in turn, with the switches applied
				// over its own options.
				int ItemCount=(Project=="")?1:SearchProject.Instance.SearchItems.Count;
				// sc is set afresh for each item. With a project it is the item object itself, so
				// the switches below change the loaded item directly, and the same switches are
				// applied to every item.
				for (int item=0;item<ItemCount;item++)
				{
				SearchCriteria sc=null;
				// Parsing errors of this item, including the exception thrown for an empty
				// delimiter and every Invalid number check, land in the catch below. That catch
				// returns from ExecuteSearch, so the items after this one are not run and the
				// error summary at the end is not printed.
				try
				{

					if (Project=="")
					{
						// A run without a project starts from a new SearchCriteria with
						// chkArchives, chkMicrosoftWord and chkSubdirectories off; only the
						// matching switches turn them back on.
						sc=new SearchCriteria();
						sc.chkArchives=false;
						sc.chkMicrosoftWord=false;
						sc.chkSubdirectories=false;
						// Without /replace or /replace_action the run only searches.
						if (!Array.Exists(args,a=>a.ToLower().StartsWith("/replace")))
							sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.NONE;
					}
					else
						sc=SearchProject.Instance.SearchItems[item];
					


					// Switches are applied in argument order, so a later switch overrides an
					// earlier one of the same kind. Colonless switches are matched on Value, where
					// ParseArgument puts them in lowercase, and switches with a value are matched
					// on the lowercased Name. A switch that fits no branch is ignored.
					for (i=0;i<cas.Count;i++)
					{
					
						// Unlike the check above, this finds /help in any position; it exits
						// before any search of this item runs.
						if (cas[i].Name=="" && cas[i].Value=="/help")
						{
							DisplayUsageMessage();
							System.Windows.Forms.Application.Exit();
							return;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/regexp")
						{
							sc.chkRegularExpression=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/wildcards")
						{
							sc.chkWildcards=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/single_line")
						{
							sc.chkSingleLine=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/word")
						{
							sc.chkMicrosoftWord=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/archives")
						{
							sc.chkArchives=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/binary")
						{
							sc.chkBinary=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/filesearch")
						{
							sc.chkFilename=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/filenames")
						{
							// Files only, unless a name search of folders was asked for before.
							if (!sc.chkFilename) sc.chkFilenameDirectory=false;
							// Example: /filenames alone gives chkFilenameFile true and
							// chkFilenameDirectory false. /filenames then /directories leaves both
							// true, because the second switch sees chkFilename already set and
							// keeps the file flag. With a project item whose chkFilename is
							// already true, /filenames keeps the item's directory flag as it was.
							sc.chkFilename=true;
							sc.chkFilenameFile=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/directories")
						{
							// Folders only, unless a name search of files was asked for before.
							if (!sc.chkFilename) sc.chkFilenameFile=false;
							sc.chkFilename=true;
							sc.chkFilenameDirectory=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/ignore_case")
						{
							sc.chkIgnoreCase=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/subdirectories")
						{
							sc.chkSubdirectories=true;
							sc.subDirectoryDepth=0;

						}
						else if (cas[i].Name=="" && cas[i].Value=="/whole_word")
						{
							sc.chkWholeWord=true;
						}
						else if (cas[i].Name=="" && cas[i].Value=="/retain_timestamp")
						{
							sc.RetainModifiedTimestampOnReplace=true;
						}
						else if (cas[i].Name=="/delimiter")
						{
							// An empty value throws here; the per-item catch prints the usage,
							// Invalid arguments and the exception text, then ends the run.
							sc.chkDelimiter=true;
							sc.Delimiter=cas[i].Value;
							if (sc.Delimiter==String.Empty)
								throw new Exception("Please specify a valid delimiter !");
						}
						else if (cas[i].Name=="/replace_action")
						{
							// Matched case-insensitively. A value that fits none of the names
							// leaves ReplaceAction as it was, which is either the project item's
							// value or the NONE set above when no /replace switch was given.
							if (cas[i].Value.ToUpper()=="NONE" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.NONE;
							else if (cas[i].Value.ToUpper()=="REPLACE" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.REPLACE;
							else if (cas[i].Value.ToUpper()=="INSERT_BEFORE" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.INSERT_BEFORE;
							else if (cas[i].Value.ToUpper()=="INSERT_AFTER" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.INSERT_AFTER;
							else if (cas[i].Value.ToUpper()=="DELETE" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.DELETE;
							else if (cas[i].Value.ToUpper()=="DELETE_LINE" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.DELETE_LINE;
							else if (cas[i].Value.ToUpper()=="CLEAR" )
								sc.ReplaceAction=(int)ReplaceHelper.eReplaceAction.CLEAR;

						}
						else if (cas[i].Name=="/replace")
						{
							// Stored as given, after ParseArgument has removed one pair of
							// surrounding quotes. ExecuteSearchReplace later treats a text that
							// starts with the translated "Replace with file : " prefix as the path
							// of a file to read the replacement from.
							sc.ReplaceText=cas[i].Value;
						}
						else if (cas[i].Name=="/file_mask")
						{
							// Each /file_mask adds one CONTAINS pattern, so several masks
							// accumulate. With a project they are added to the item's own patterns
							// rather than replacing them.
							SearchFilePattern sfp=new SearchFilePattern();
							sfp.operation=(int)SearchHelper.eSearchOperation.CONTAINS;
							sfp.value=cas[i].Value;
							sc.SearchFilePatterns.Add(sfp);
						}
						else if (cas[i].Name=="/date_type")
						{
							// An unrecognised value keeps the current cmbFileDate.
							if (cas[i].Value.ToUpper()=="MODIFIED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.OLDER_MODIFIED;
							else if (cas[i].Value.ToUpper()=="CREATED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.OLDER_CREATED;
							else if (cas[i].Value.ToUpper()=="ACCESSED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.OLDER_ACCESSED;
							else if (cas[i].Value.ToUpper()=="NOT_MODIFIED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.NOT_OLDER_MODIFIED;
							else if (cas[i].Value.ToUpper()=="NOT_CREATED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.NOT_OLDER_CREATED;
							else if (cas[i].Value.ToUpper()=="NOT_ACCESSED")
								sc.cmbFileDate=(int)FileListHelper.eDateOlderType.NOT_OLDER_ACCESSED;

						}
						else if (cas[i].Name=="/date_not_older_than_type")
						{

							// Sets the unit for /date_not_older_than_value. The two switches are
							// handled independently, so the unit keeps its earlier value when only
							// the number is given.
							if (cas[i].Value.ToUpper()=="MINUTES")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.MINUTES;
							else if (cas[i].Value.ToUpper()=="HOURS")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.HOURS;
							else if (cas[i].Value.ToUpper()=="DAYS")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.DAYS;
							else if (cas[i].Value.ToUpper()=="WEEKS")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.WEEKS;
							else if (cas[i].Value.ToUpper()=="MONTHS")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.MONTHS;
							else if (cas[i].Value.ToUpper()=="YEARS")
								sc.cmbDateOlderType=(int)FileListHelper.eTimeType.YEARS;
						}
						else if (cas[i].Name=="/date_not_older_than_value")
						{
							// int.Parse throws on text that is not a whole number, which ends the
							// run through the per-item catch. A parsed value also switches the
							// filter on.
							sc.nudDateOlderThan=int.Parse(cas[i].Value);
							sc.chkDateOlderThan=System.Windows.Forms.CheckState.Checked;
						}
						else if (cas[i].Name=="/date_from")
						{
							// DateTime.Parse reads the text with the current culture's date
							// format. Either /date_from or /date_to switches the between filter
							// on, and the bound that is not given keeps its current value.
							sc.datDateFrom=DateTime.Parse(cas[i].Value);
							sc.chkDateBetween=System.Windows.Forms.CheckState.Checked;
						}
						else if (cas[i].Name=="/date_to")
						{
							sc.datDateTo=DateTime.Parse(cas[i].Value);
							sc.chkDateBetween=System.Windows.Forms.CheckState.Checked;
						}
						else if (cas[i].Name=="/include_paths")
						{
							// Example: dir1;;"dir2" yields the two paths dir1 and dir2, since
							// empty entries are dropped and quotes inside each entry are removed.
							// The paths are appended to any the item already has.
							string[] paths=cas[i].Value.Split(new string[]{";"},StringSplitOptions.RemoveEmptyEntries);
							if (paths.Length>0)
							{
								for (int j=0;j<=paths.GetUpperBound(0);j++)
								{
									sc.alSearchIncludePaths.Add(paths[j].Replace("\"",""));
								}
							}

						}
						else if (cas[i].Name=="/exclude_paths")
						{
							// Split the same way as the include paths, but quotes are not removed
							// from these entries.
							string[] paths=cas[i].Value.Split(new string[]{";"},StringSplitOptions.RemoveEmptyEntries);
							if (paths.Length>0)
							{
								for (int j=0;j<=paths.GetUpperBound(0);j++)
								{
									sc.alSearchExcludePaths.Add(paths[j]);
								}
							}

						}
						else if (cas[i].Name=="/match_count1_type")
						{
							// The match count, line number, match index, global match index,
							// character position and page filters each come in two slots, 1 and 2.
							// SearchFiles checks both slots, so two bounds can form a range, for
							// example ATLEAST 5 in slot 1 and ATMOST 10 in slot 2. The type values
							// are EQUAL, ATLEAST and ATMOST; any other value leaves the slot
							// unchanged.
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_COUNT1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_COUNT1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_COUNT1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_count2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_COUNT2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_COUNT2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_COUNT2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_count1_value")
						{
							// Match counts accept 0 and up. A negative or unparsable value sets
							// IsInvalid, and the throw after the try stops the run through the
							// per-item catch. The other numeric filters below require at least 1.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<0)
									IsInvalid=true;
								sc.MATCH_COUNT1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/match_count2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<0)
									IsInvalid=true;
								sc.MATCH_COUNT2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/line_number1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_LINE_NUMBER1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_LINE_NUMBER1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_LINE_NUMBER1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/line_number2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_LINE_NUMBER2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_LINE_NUMBER2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_LINE_NUMBER2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/line_number1_value")
						{
							// Line numbers must be at least 1, so 0 is rejected here as well as
							// negative values.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.LINE_NUMBER1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid)  throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/line_number2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.LINE_NUMBER2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");
						}
						else if (cas[i].Name=="/match_index1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_INDEX1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_INDEX1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_INDEX1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_index2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_INDEX2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_INDEX2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_INDEX2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_index1_value")
						{
							// Match indexes count from 1 within one file, among the matches that
							// pass the other filters, as the index filter in SearchFiles shows.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.MATCH_INDEX1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");


						}
						else if (cas[i].Name=="/match_index2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.MATCH_INDEX2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/match_index_all1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_INDEX_ALL1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_INDEX_ALL1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_INDEX_ALL1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_index_all2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_MATCH_INDEX_ALL2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_MATCH_INDEX_ALL2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_MATCH_INDEX_ALL2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/match_index_all1_value")
						{
							// Indexes across all files also count from 1. SearchFiles turns them
							// into zero-based positions in each file by subtracting the matches of
							// the files before it.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.MATCH_INDEX_ALL1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/match_index_all2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.MATCH_INDEX_ALL2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");
						}
						else if (cas[i].Name=="/char_pos_in_line1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_CHAR_INDEX1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_CHAR_INDEX1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_CHAR_INDEX1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/char_pos_in_line2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_CHAR_INDEX2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_CHAR_INDEX2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_CHAR_INDEX2=(int)SearchHelper.eCountType.AT_MOST;
						}

						else if (cas[i].Name=="/char_pos_in_line1_value")
						{
							// Positions in a line count from 1, the same base as CharPosInLine,
							// which SearchFiles computes as line_spos+1.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.CHAR_INDEX1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid)  throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/char_pos_in_line2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.CHAR_INDEX2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid)  throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/char_pos_in_file1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_FILE_CHAR_INDEX1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_FILE_CHAR_INDEX1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_FILE_CHAR_INDEX1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/char_pos_in_file2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_FILE_CHAR_INDEX2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_FILE_CHAR_INDEX2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_FILE_CHAR_INDEX2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/char_pos_in_file1_value")
						{
							// Positions in the file count from 1; SearchFiles compares them with
							// spos+1.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.FILE_CHAR_INDEX1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid)  throw new Exception ("Invalid number");
						}
						else if (cas[i].Name=="/char_pos_in_file2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.FILE_CHAR_INDEX2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/page_number1_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_PAGE_NUMBER1=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_PAGE_NUMBER1=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_PAGE_NUMBER1=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/page_number2_type")
						{
							if (cas[i].Value.ToUpper()=="EQUAL")
								sc.CMB_PAGE_NUMBER2=(int)SearchHelper.eCountType.EQUAL;
							else if (cas[i].Value.ToUpper()=="ATLEAST")
								sc.CMB_PAGE_NUMBER2=(int)SearchHelper.eCountType.AT_LEAST;
							else if (cas[i].Value.ToUpper()=="ATMOST")
								sc.CMB_PAGE_NUMBER2=(int)SearchHelper.eCountType.AT_MOST;
						}
						else if (cas[i].Name=="/page_number1_value")
						{
							// Page numbers count from 1 and stand for the page, the worksheet or
							// the slide, depending on the kind of document SearchFiles read.
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.PAGE_NUMBER1=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
						else if (cas[i].Name=="/page_number2_value")
						{
							bool IsInvalid=false;

							try
							{
								int res=int.Parse(cas[i].Value);
								if (res<1)
									IsInvalid=true;
								sc.PAGE_NUMBER2=res;
							}
							catch
							{
								IsInvalid=true;
							}
							if (IsInvalid) throw new Exception ("Invalid number");

						}
					}
					// Terms come from a second pass over all the arguments, after the options
					// loop. Each /search starts a term, and the /operator, /near, /near_type and
					// /near_value switches after it, up to the next /search, belong to it; any
					// that come before the first /search are ignored. Example: /search:a
					// /operator:MUST_CONTAIN /search:b gives a as MUST_CONTAIN and b as CONTAINS.
					SearchTerms st=new SearchTerms();

					for (i=0;i<cas.Count;i++)
					{
						if (cas[i].Name=="/search")
						{
							
							SearchTerm searchTerm=new SearchTerm();

							searchTerm.value=cas[i].Value;
							searchTerm.operation=(int)SearchHelper.eSearchOperation.CONTAINS;


							for (int j=i+1;j<cas.Count;j++)
							{
								if (cas[j].Name=="/search")
									break;

								if (cas[j].Name=="/operator")
								{
									// Unknown operator names leave CONTAINS. The chain restarts
									// with plain ifs at the third test, but the names all differ,
									// so at most one assignment happens.
									if (cas[j].Value.ToUpper()=="MUST_CONTAIN")
										searchTerm.operation=(int)SearchHelper.eSearchOperation.MUST_CONTAIN;
								    else if (cas[j].Value.ToUpper()=="CONTAINS")
										searchTerm.operation=(int)SearchHelper.eSearchOperation.CONTAINS;
									if (cas[j].Value.ToUpper()=="MUST_NOT_CONTAIN")
										searchTerm.operation=(int)SearchHelper.eSearchOperation.MUST_NOT_CONTAIN;
									if (cas[j].Value.ToUpper()=="NEAR")
										searchTerm.operation=(int)SearchHelper.eSearchOperation.NEAR;
								}
								else if (cas[j].Name=="/near")
								{
									searchTerm.near_value=cas[j].Value;
								}
								else if (cas[j].Name=="/near_type")
								{
									if (cas[j].Value.ToUpper()=="CHARS")
										searchTerm.near_type=(int)SearchHelper.eNearType.CHARS;
									else if (cas[j].Value.ToUpper()=="WORDS")
										searchTerm.near_type=(int)SearchHelper.eNearType.WORDS;
									else if (cas[j].Value.ToUpper()=="LINES")
										searchTerm.near_type=(int)SearchHelper.eNearType.LINES;
								}
								else if (cas[j].Name=="/near_value")
								{
									// A non-numeric value throws, which ends the run through the
									// per-item catch.
									searchTerm.near_val=int.Parse(cas[j].Value);
								}
							}
							st.Add(searchTerm);
						}

					}
					
					// Without any /search, the criteria keep the terms they already have, either
					// the project item's or those of the new SearchCriteria. With at least one
					// /search, the given terms replace them all.
					if (st.Count>0)
					{
						sc.SearchTerms=st;
					}

				}
				catch (Exception ex)
				{
					DisplayUsageMessage();
					ShowCommandError(TranslateHelper.Translate("Invalid arguments"),ex);					
					return;

				}
				// The actions run only when the search could run.
				if (ExecuteSearchReplace(sc))
					ExecuteActions(cas,sc);
				}

				// Printed once after all items have run, as a single message that begins with the
				// translated completion note.
				if (Module.ErrorMsg!=String.Empty)
				{
					ShowCommandError(TranslateHelper.Translate("Search Operation completed with Errors.")+"\n\n"+Module.ErrorMsg);					
				}
			}
			catch (Exception ex)
			{
				// Exceptions not caught further in, from any step, end up here with the usage and
				// the exception.
				DisplayUsageMessage();
				ShowCommandError("An error occured",ex);
			}

		}

		/// <summary>
		/// Runs after a successful search of one criteria object, once per item, so with a project
		/// every action repeats for the results of each item.
		/// </summary>
		private void ExecuteActions(CommandLineArgumentCollection cas,SearchCriteria sc)
		{
			
			// Overwrite defaults to true. Only the first /overwrite_for_actions counts, because of
			// the break, and any value other than false, in any case, means overwrite. It applies
			// to the move and copy actions wherever it stands among them.
			bool Overwrite=true;

			for (int i=0;i<cas.Count;i++)
			{
				if (cas[i].Name=="/overwrite_for_actions")
				{
					Overwrite=(cas[i].Value.ToLower()!="false");
					break;

				}

			}
			
			// Actions run in the order they appear on the command line, and a repeated switch runs
			// again. Example: /copy_to_folder:X /delete_files copies the found files before
			// deleting them, while the reverse order deletes them first.
			for (int i=0;i<cas.Count;i++)
			{
				if (cas[i].Name=="" && cas[i].Value=="/delete_files")
				{
					ActionsHelperCommandLine.DeleteFiles(sc);
				}
				else if (cas[i].Name=="" && cas[i].Value=="/print_file_list")
				{
					ActionsHelperCommandLine.PrintList(sc);
				}
				else if (cas[i].Name=="" && cas[i].Value=="/copy_to_clipboard")
				{
					ActionsHelperCommandLine.CopyToClipboard(sc);
				}
				else if (cas[i].Name=="/move_to_folder")
				{
					ActionsHelperCommandLine.MoveToFolder(cas[i].Value,Overwrite,sc);
				}
				else if (cas[i].Name=="/copy_to_folder")
				{
					ActionsHelperCommandLine.CopyToFolder(cas[i].Value,Overwrite,sc);							
				}
				else if (cas[i].Name=="/save_list_to_file")
				{
					ActionsHelperCommandLine.SaveToList(cas[i].Value,sc);							
				}
				else if (cas[i].Name=="/export_list_to_pdf")
				{
					ActionsHelperCommandLine.ExportListToPDF(cas[i].Value,sc);							
				}
				else if (cas[i].Name=="/compress_to_file")
				{
					ActionsHelperCommandLine.CompressToFile(cas[i].Value,sc);
				}
			}

		}

		/// <summary>
		/// Always writes to the console, also when the main window is open, unlike
		/// ShowCommandError.
		/// </summary>
		private void DisplayUsageMessage()
		{	

			Console.WriteLine(@"Executes search and replace functions for the specified project or for the other specified options

MultipleSearchReplace [/project:""Project File""] [[/search:""search_string""] [/operator:search_operator] [/near:""near_string""] [/near_type:near_type] [/near_value:near_value]] [/replace:""replace_string""]  [/replace_action:replace_action] [/include_paths:""include_paths""] [/exclude_paths:""exclude_paths""] [/file_mask:""file_mask""] [/regexp] [/wildcards] [/single_line] [/word] [/archives] [/binary] [/ignore_case] [/subdirectories] [/whole_word] [/retain_timestamp] [/date_type:date_type] [/date_from:""date_from""] [/date_to:""date_to""] [/date_not_older_than_type:type] [/date_not_older_than_value:value] 
 [/match_count1_value:""match_count""] [match_count1_type:type] 
 [/match_count2_value:""match_count""] [/match_count2_type:type] 
 [/line_number1_value:""line_number""] [/line_number1_type:type] 
 [/line_number2_value:""line_number""] [/line_number2_type:type] 
 [/match_index1_value:""match_index""] [/match_index1_type:type] 
 [/match_index2_value:""match_index""] [/match_index2_type:type] 
 [/match_index_all1_value:""match_index_all""] [/match_index_all1_type:type] 
 [/match_index_all2_value:""match_index_all""] [/match_index_all2_type:type] 
 [/char_pos_in_line1_value:""char_pos_in_line""] [/char_pos_in_line1_type:type] 
 [/char_pos_in_line2_value:""char_pos_in_line""] [/char_pos_in_line2_type:type] 
 [/char_pos_in_file1_value:""char_pos_in_file""] [/char_pos_in_file1_type:type] 
 [/char_pos_in_file2_value:""char_pos_in_file""] [/char_pos_in_file2_type:type] 
 [/page_number1_value:""page_number""] [/page_number1_type:type] 
 [/page_number2_value:""page_number""] [/page_number2_type:type] 
 [/delimiter:""delimiter"" 
 [/compress_to_file:filename] 
 [/export_list_to_pdf:filename] 
 [/save_list_to_file:filename] 
 [/copy_to_folder:folder_path] 
 [/move_to_folder:folder_path] 
 [/delete_files]
 [/copy_to_clipboard]
 [print_file_list]
 [/overwrite_for_actions:[True|False]]  [/help] 

/project:Project File   specifies the file path of the Project to execute. If no project is being set the rest of the arguments are being used for the search
/search:search_string  specifies what to search for
/operator:search_operator  specifies the search operator can be CONTAINS,MUST_CONTAIN,MUST_NOT_CONTAIN,NEAR
/near:near_string  in case the search operator is NEAR specifies the string that should be near the match
/near_type:near_type   can be CHARS,WORDS or LINES
/near_value:near_value specifies the amount of CHARS,WORDS or LINES (as specified in near_type) should be the string to the match
/replace:replace_string    specifies with what the match will be replaced
/replace_action:replace_action the replace action. Can be NONE,REPLACE,INSERT_BEFORE,INSERT_AFTER,DELETE,DELETE_LINE,CLEAR
/include_paths:include_paths   which paths to include in the search. in case of many paths they should be ; separated
/exclude_paths:exclude_paths   which paths to exclude in the search. in case of many paths they should be ; separated
/file_mask:file_mask   the file mask of files to include in search 
/regexp    uses regular expressions
/wildcards uses wildcards
/single_line single line search mode (treat document contents as single line)
/word search also within Microsoft Office , PDF Files and Open Text Format Files
/archives search also in compressed Archives
/binary search also in binary files
/filesearch : search and replace filenames and directories
/filenames : search and replace filenames
/directories : search and replace directories
/ignore_case   specifies whether to ignore case
/subdirectories    includes subdirectories in the search
/whole_word    the match should be a whole word only
/retain_timestamp  retains the date modified attribute of the file in case of replace
/date_type:date_type   which file date should be examined can be MODIFIED,CREATED,ACCESSED,NOT_MODIFIED,NOT_CREATED,NOT_ACCESSED
/date_from:date_from   the file date should be more than this date
/date_to:date_to   the file date should be less than this date
/date_not_older_than_type:type can be MINUTES,HOURS,DAYS,WEEKS,MONTHS,YEARS
/date_not_older_than_value:value   the file date should not be older than this amount of MINUTES,HOURS,DAYS,MONTHS or YEARS (as specified in /date_not_older_than_type)
/match_count1_value:number number of matches that should be in each file
/match_count1_type:match_count_type can be EQUAL,ATLEAST,ATMOST
/match_count2_value:number number of matches that should be in each file
/match_count2_type:match_count_type can be EQUAL,ATLEAST,ATMOST
/line_number1_value:number line number of match
/line_number1_type:line_number_type can be EQUAL,ATLEAST,ATMOST
/line_number2_value:number line number of match
/line_number2_type:line_number_type can be EQUAL,ATLEAST,ATMOST
/match_index1_value:match index in each file
/match_index1_type:match_index_type can be EQUAL,ATLEAST,ATMOST
/match_index2_value:match index in each file
/match_index2_type:match_index_type can be EQUAL,ATLEAST,ATMOST
/match_index_all1_value:match index in all files
/match_index_all1_type:match_index_all_type can be EQUAL,ATLEAST,ATMOST
/match_index_all2_value:match index in all files
/match_index_all2_type:match_index_all_type can be EQUAL,ATLEAST,ATMOST
/char_pos_in_line1_value:number character position of match in line
/char_pos_in_line1_type:char_pos_in_line_type can be EQUAL,ATLEAST,ATMOST
/char_pos_in_line2_value:number character position of match in line
/char_pos_in_line2_type:char_pos_in_line_type can be EQUAL,ATLEAST,ATMOST
/char_pos_in_file1_value:number character position of match in file
/char_pos_in_file1_type:char_pos_in_file_type can be EQUAL,ATLEAST,ATMOST
/char_pos_in_file2_value:number character position of match in file
/char_pos_in_file2_type:char_pos_in_file_type can be EQUAL,ATLEAST,ATMOST
/page_number1_value:page number/worksheet number/slide number for MS Office and Pdf Files
/page_number1_type:page_number_type can be EQUAL,ATLEAST,ATMOST
/page_number2_value:page number/worksheet number/slide number for MS Office and Pdf Files
/page_number2_type:page_number_type can be EQUAL,ATLEAST,ATMOST
 /delimiter:""delimiter"" split files using this delimiter
 /compress_to_file:filename Compress found files to file 
 /export_list_to_pdf:filename Export list of found files as Pdf to file 
 /save_list_to_file:filename Save List of found files to file 
 /copy_to_folder:folder_path Copy found files to folder 
 /move_to_folder:folder_path Move found files to folder 
 /delete_files Delete found files
 /copy_to_clipboard Copy found files to clipboard
 /print_file_list Print list of found files using the default print
 /overwrite_for_actions:[True|False] Overwrite existing files switch for the copy to folder and move to folder actions/help  shows this help


In case a Project File is specified , the options of the project will be used. In case , additionally, other switches are specified,
 the project options will be overriden.

");
		}

		/// <summary>
		/// Splits one raw argument into Name and Value. An argument that starts with / and holds a
		/// colon is split at its first colon: Name is the part before it, trimmed and lowercased,
		/// and Value is the rest with its case kept. Example: /Search:"x:y" gives Name /search and
		/// Value x:y. An argument without a colon, or one not starting with /, is lowercased whole
		/// into Value, so a stray c:\dir becomes a Value that no switch matches.
		/// </summary>
		private CommandLineArgument ParseArgument(string str)
		{
			CommandLineArgument arg=new CommandLineArgument();

			if (str.StartsWith("/"))
			{
				int p=str.IndexOf(":");

				if (p<0)
				{
					arg.Value=str.ToLower();
				}
				else
				{
					arg.Name=str.Substring(0,p).Trim().ToLower();
					// Takes everything after the first colon, so a value may itself contain
					// colons, as paths do.
					arg.Value=str.Substring(p+1,str.Length-p-1);
					// Only one pair of quotes is removed, and only when both ends carry one.
					if (arg.Value.StartsWith("\"") && arg.Value.EndsWith("\""))
					{
						arg.Value=arg.Value.Substring(1,arg.Value.Length-2);

					}

				}
			}
			else
			{
				arg.Value=str.ToLower();
			}

			return arg;
		}

		/// <summary>
		/// The matching and filtering rules of one search, shared by the command line and the
		/// main window: the found files end up in sc.SearchResultFiles. False when the search
		/// could not run.
		/// </summary>
		public bool SearchFiles(SearchCriteria sc,BackgroundWorker bwGetFilesToSearch)
		{
			// Works in stages. It checks the inputs, builds one Regex per term and gets the file
			// list. Then, for each file, it reads the text parts, matches every term, records the
			// matches, filters them one by one, checks the per-file count and global index
			// filters, and adds the file to alSearchResults. srs keeps the running totals across
			// files that the global index filters need.
			ArrayList alRegex=new ArrayList();
			SearchResult srs=new SearchResult();	

			// Each include path must exist as a folder or a file; the first one that does not ends
			// the search with false before any file is read.
			if (sc.alSearchIncludePaths.Count==0)
			{
				ShowCommandError(TranslateHelper.Translate("Please specify one or more paths that will be included in your search"));
				return false;
			}

			for (int i=0;i<sc.alSearchIncludePaths.Count;i++)
			{
				if (!Directory.Exists(sc.alSearchIncludePaths[i].ToString()) && !File.Exists(sc.alSearchIncludePaths[i].ToString()))
				{
					ShowCommandError(TranslateHelper.Translate("The specified path does not exist !\nPath : ")+sc.alSearchIncludePaths[i].ToString());
					return false;
				}
			}

			// An empty term value stops the search. No terms at all passes this check, but then no
			// part can set single_match below, so the result list comes back empty.
			for (int i=0;i<sc.SearchTerms.Count;i++)
			{

				if (sc.SearchTerms[i].value=="")
				{
					ShowCommandError("Please enter text to find");
					return false;
				}
			}

			string FindPattern="";
			string Find;
			ArrayList alSearch=new ArrayList();

			// FindPattern is what gets compiled. Find is kept in step through the escaping,
			// wildcard and whole-word steps but never gets the between groups, and it is used in
			// place of FindPattern for NEAR terms.
			for (int i=0;i<sc.SearchTerms.Count;i++)
			{

				FindPattern=sc.SearchTerms[i].value;
				Find=sc.SearchTerms[i].value;

				// Without regex or wildcard mode, terms are escaped so they match literally; the
				// pairs' pattern comes escaped already, one group per pair.
				if (!sc.chkRegularExpression && !sc.chkWildcards && !sc.UsePairsFindAndReplace)
				{
					FindPattern=Module.RegexEscape(FindPattern);
					Find=Module.RegexEscape(Find);
				}
				else if (sc.chkWildcards)
				{
					// In wildcard mode the term is escaped first (the pairs' pattern comes escaped
					// already), then the escaped ? and * become "one character" and "any run".
					if (!sc.UsePairsFindAndReplace)
					{
						FindPattern=Module.RegexEscape(FindPattern);
						Find=Module.RegexEscape(Find);
					}
					// Example: an escaped term reading a\*b\? becomes a.*b.{1}.
					FindPattern=FindPattern.Replace(@"\?",".{1}").Replace(@"\*",".*");
					Find=Find.Replace(@"\?",".{1}").Replace(@"\*",".*");
				}

				// \b on both sides makes a match start and end at a boundary between a word
				// character and a non-word character, so in whole-word mode the term cat does not
				// match inside concat.
				if (sc.chkWholeWord)
				{
					FindPattern=@"\b"+FindPattern+@"\b";
					Find=@"\b"+Find+@"\b";
				}

				// A term between two values matches them around it, as the groups that the
				// replace between values changes.
				if (sc.SearchTerms[i].betweenSelectBeforeAfter)
					FindPattern="(?<fdbefore>"+Module.RegexEscape(sc.SearchTerms[i].betweenBefore)+")"+FindPattern+"(?<fdafter>"+Module.RegexEscape(sc.SearchTerms[i].betweenAfter)+")";

				// A NEAR term therefore loses the between groups added just above; its nearness is
				// judged later by NearHelper for each match.
				if (sc.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.NEAR)
				{
					FindPattern=Find;
				}
				alSearch.Add(FindPattern);

				try
				{
					if (sc.chkIgnoreCase)
					{
						// Multiline makes ^ and $ match at each line, so anchored patterns work
						// per line. Single line mode lets . match the line breaks too.
						alRegex.Add(new Regex(FindPattern,RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | (sc.chkSingleLine?RegexOptions.Singleline:RegexOptions.None)));
					}
					else
					{
						alRegex.Add(new Regex(FindPattern, RegexOptions.Multiline | RegexOptions.Compiled | (sc.chkSingleLine?RegexOptions.Singleline:RegexOptions.None)));
					}
				}
				catch (Exception ex)
				{
					// A pattern that does not compile, such as a regex term with unbalanced
					// brackets, ends the search with false.
					ShowCommandError("Invalid regular expression in find criteria",ex);
					return false;
				}
			}
			ArrayList alSearchResults=new ArrayList();
			// The HasTextFrame and HasText results are compared with MSO_TRUE. MSWORD_PAGE_NUMBER
			// and MSWORD_CHARACTER below are the arguments passed to the Information and MoveStart
			// calls.
			int MSO_TRUE=-1;

			// These late-bound document objects are declared outside the file loop so the finally
			// block at the end of each file can close doc and clear them.
			Object range=null;
			Object doc=null;
			Object docs=null;

			Object pages=null;
			Object pageCount=null;

			Object sections=null;
			Object sectionCount=null;
			Object section=null;

			Object footers=null;
			Object footer=null;
			Object footerRange=null;
			Object footerText=null;
			Object footerCount=null;
			Object headers=null;
			Object header=null;
			Object headerRange=null;
			Object headerText=null;
			Object headerCount=null;
			Object content=null;
			Object contentText=null;

			int MSWORD_PAGE_NUMBER=3;
			int MSWORD_CHARACTER=1;
			// The page lookup below starts every range at (1,1) and moves its start forward by the
			// match offset.
			object start=1, end=1;

			srs=new SearchResult();
			// The files come from FileListHelper, which also unpacks archives; a search in the
			// results reads the results of the last search.
			ArrayList alSearchedFiles=FileListHelper.GetFilesToSearch(sc,sc.SearchResultFiles,bwGetFilesToSearch);
			if (alSearchedFiles==null) return false;


			Console.WriteLine("Number of Files to search :"+alSearchedFiles.Count );
			ArrayList alTermMatches=null;
			SearchCriteria criteria=sc;
			// Plain text files are read with this encoding; the auto-detect flag lets StreamReader
			// switch to the encoding that a byte order mark names.
			System.Text.Encoding defaultEncoding=SettingsHelper.GetSearchDefaultEncoding();
			bool DefaultEncodingAutoDetect=SettingsHelper.GetSearchDefaultEncodingAutoDetect();
			// enUsCulture is also passed directly to the workbook calls, and savedCulture is put
			// back in each finally that changed the thread culture.
			CultureInfo enUsCulture=new CultureInfo("en-US");
			CultureInfo savedCulture=Thread.CurrentThread.CurrentCulture;
	
			// Cancellation is polled only between files. A cancelled search breaks out, still
			// stores the files found so far, and returns true.
			for (int r=0;r<alSearchedFiles.Count;r++)
			{
				if (bwGetFilesToSearch.CancellationPending) break;

				// currsrf stays null until the first piece of this file matches.
				SearchResultFile currsrf=null;

				// alParts holds the texts that are searched one by one. alContexts holds one
				// context per part for word processor and workbook files and one per shape for
				// presentations. alPartsIndexes holds each shape's start offset in the joined
				// presentation text, and alTermMatchCounts holds one running count per term across
				// all parts.
				IntArrayList alPartsIndexes=new IntArrayList();
				IntArrayList alTermMatchCounts=new IntArrayList();
				StringArrayList alParts=new StringArrayList();
				ArrayList alContexts=new ArrayList();


				bool IsWord=false;
				bool IsExcel=false;
				bool IsPowerPoint=false;
				bool IsPDF=false;
				bool IsBinary=false;

				try
				{
					// text starts empty so the presentation branch can append the shape texts to
					// it.
					string text="";

					// A name search matches the name of the file or folder in place of its
					// contents; the positions are within the name, as FileRenameHelper expects.
					if (sc.chkFilename)
						alParts.Add(text=Path.GetFileName(alSearchedFiles[r].ToString()));
					else
					if (sc.chkMicrosoftWord && 
						(alSearchedFiles[r].ToString().ToLower().EndsWith(".doc")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".docx")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".rtf")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".odt")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".pdf")
						))
					{
						// Parts are added in this order: the headers, then the footers of each
						// section, then the body last. Each part gets a context at the same index
						// in alContexts, so alContexts[p] later gives the context of part p.
						IsWord=true;

						try
						{
							// Opens the file through late-bound automation. Any failure in this
							// block reports the error and continues with the next file. The
							// finally at the end of the file loop still closes doc, because a
							// continue inside the try runs it.
							clsModule.CreateWordApplication();


							docs=clsModule.WordApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,clsModule.WordApp,null);
							doc=docs.GetType().InvokeMember("Open",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,docs,new object[]{alSearchedFiles[r].ToString()});

							Thread.Sleep(100);

							sections=null;
							sections=doc.GetType().InvokeMember("Sections",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,doc,null);

							sectionCount=null;
							footers=null;
							footer=null;
							footerRange=null;
							footerText=null;
							footerCount=null;
							headers=null;
							header=null;
							headerRange=null;
							headerText=null;
							headerCount=null;
							content=null;
							contentText=null;

							sectionCount=sections.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,sections,null);

							// Section, header and footer collections are indexed from 1, so the
							// loops run from 1 up to their Count inclusive.
							int sectionCount2=(int)sectionCount;

							for (int i=1;i<=sectionCount2;i++)
							{

								section=doc.GetType().InvokeMember("Sections",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,doc,new object[]{i});
								headers=section.GetType().InvokeMember("Headers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,section,null);
								footers=section.GetType().InvokeMember("Footers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,section,null);
								headerCount=headers.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,headers,null);
								footerCount=footers.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,footers,null);

								int headerCount2=(int)headerCount;
								int footerCount2=(int)footerCount;
								for (int x=1;x<=headerCount2;x++)
								{
									header=section.GetType().InvokeMember("Headers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,section,new object[]{x});
									headerRange=header.GetType().InvokeMember("Range",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,header,null);
									headerText=headerRange.GetType().InvokeMember("Text",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,headerRange,null);

									SearchResultWordContext hcontext=new SearchResultWordContext();

									hcontext.IsHeader=true;
									hcontext.IsNormal=false;
									hcontext.SectionNumber=i;
									hcontext.HeaderNumber=x;
									hcontext.Text=headerText.ToString();
									// Replacing \r by \n keeps the length and lets the Multiline ^
									// and $ see each paragraph end, since .NET's Multiline anchors
									// act only at \n.
									hcontext.Text=hcontext.Text.Replace("\r","\n");

									alParts.Add(hcontext.Text);
									alContexts.Add(hcontext);
									headerText=null;
									headerRange=null;
									header=null;
									// Dropping the references and forcing a collection with
									// finalizers after each header lets the runtime release the
									// COM wrappers at once. The same pattern repeats after each
									// footer, section, shape, slide and cell.
									GC.Collect();
									GC.WaitForPendingFinalizers();
								}
								for (int x=1;x<=footerCount2;x++)
								{
									footer=section.GetType().InvokeMember("Footers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,section,new object[]{x});
									footerRange=footer.GetType().InvokeMember("Range",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,footer,null);
									footerText=footerRange.GetType().InvokeMember("Text",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,footerRange,null);

									SearchResultWordContext fcontext=new SearchResultWordContext();

									fcontext.IsFooter=true;
									fcontext.IsNormal=false;
									fcontext.SectionNumber=i;
									fcontext.HeaderNumber=x;
									fcontext.Text=footerText.ToString();
									fcontext.Text=fcontext.Text.Replace("\r","\n");

									alParts.Add(fcontext.Text);
									alContexts.Add(fcontext);
									footerText=null;
									footerRange=null;
									footer=null;
									GC.Collect();
									GC.WaitForPendingFinalizers();
								}
								section=null;
								headers=null;
								headerCount=null;
								GC.Collect();
								GC.WaitForPendingFinalizers();
							}	


							// The body context is added just before the body text so its index
							// equals the body part's index in alParts.
							// This keeps alContexts in step with alParts, as the per-part lookup
							// below requires.
							alContexts.Add(new SearchResultWordContext());

							content=doc.GetType().InvokeMember("Content",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,doc,null);
							contentText=content.GetType().InvokeMember("Text",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,content,null);
							// The body drops its \a characters, then turns \r into \n like the
							// headers and footers. Its context is the one added just above, left
							// as constructed, while the header and footer contexts set IsNormal
							// false; the page lookup below tests that flag.
							text=contentText.ToString().Replace("\a","");
							text=text.Replace("\r","\n");
							alParts.Add(text);
						}
						catch (Exception ex)
						{
							ShowCommandError("An error occured during search",ex);
							continue;

						}

					}			
					else if (sc.chkMicrosoftWord && 
						(alSearchedFiles[r].ToString().ToLower().EndsWith(".ppt")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".pptx")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".pps")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".ppsx")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".odp")
						))
					{
						// All shape texts of all slides are joined into one text, so a
						// presentation is a single part. alContexts and alPartsIndexes hold one
						// entry per shape with text, in the same order, for mapping a match back
						// to its shape.
						IsPowerPoint=true;
						object objPresentation=null;
						object objSlides=null;
						object objShape=null;
						object objTextFrame=null;
						object objHasTextFrame=null;
						object objHasText=null;
						object objSlide=null;
						object objShapes=null;
						object objShapeCount=null;
						object objSlideCount=null;
						object objTextRange=null;
						object objText=null;
						try
						{
							// Office calls run under en-US culture. The finally block always
							// restores the saved culture, even when the file fails.
							Thread.CurrentThread.CurrentCulture=enUsCulture;

							clsModule.CreatePowerPointApplication();


							object objPresentations=clsModule.PPApp.GetType().InvokeMember("Presentations",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,clsModule.PPApp,null);

							Thread.Sleep(100);

							clsModule.PPApp.GetType().InvokeMember("Activate",BindingFlags.IgnoreReturn |BindingFlags.Public| BindingFlags.Static | BindingFlags.InvokeMethod,null,clsModule.PPApp,null);
							objPresentation=objPresentations.GetType().InvokeMember("Open",BindingFlags.InvokeMethod |BindingFlags.GetProperty,null,objPresentations,new object[]{alSearchedFiles[r].ToString()});
							Thread.Sleep(100);

							objSlides=objPresentation.GetType().InvokeMember("Slides",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objPresentation,null);

							objSlideCount=objSlides.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objSlides,null);

							int slideCount=(int)objSlideCount;
							for (int i=1;i<=slideCount;i++)
							{
								objSlide=objPresentation.GetType().InvokeMember("Slides",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objPresentation,new object[]{i});

								objShapes=objSlide.GetType().InvokeMember("Shapes",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objSlide,null);

								objShapeCount=objShapes.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objShapes,null);
								int shapeCount=(int)objShapeCount;

								for (int j=1;j<=shapeCount;j++)
								{
									objShape=objSlide.GetType().InvokeMember("Shapes",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objSlide,new object[]{j});
									objHasTextFrame=objShape.GetType().InvokeMember("HasTextFrame",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objShape,null);

									// Only shapes whose HasTextFrame and HasText both equal
									// MSO_TRUE contribute text.
									if ((int)objHasTextFrame==MSO_TRUE)
									{
										objTextFrame=objShape.GetType().InvokeMember("TextFrame",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objShape,null);					
										objHasText=objTextFrame.GetType().InvokeMember("HasText",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objTextFrame,null);

										if ((int)objHasText==MSO_TRUE)
										{
											objTextRange=objTextFrame.GetType().InvokeMember("TextRange",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objTextFrame,null);
											objText=objTextRange.GetType().InvokeMember("Text",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objTextRange,null);
											// Each shape's text ends with \r, which becomes \n
											// after the loop, so each shape ends its own line.
											// Example: shapes Hi and Yo give offsets 0 and 3 and
											// the text Hi\nYo\n.
											string shapeText=objText.ToString()+"\r";
											SearchResultPowerPointContext shapeContext=new SearchResultPowerPointContext();
											shapeContext.Shape=j;
											shapeContext.Slide=i;
											// ShapeSpos is read before shapeText is appended, so it is
											// this shape's start offset, the same value stored in
											// alPartsIndexes.
											shapeContext.ShapeSpos=text.Length;
											shapeContext.Text=shapeText;
											alContexts.Add(shapeContext);
											alPartsIndexes.Add(text.Length);
											text+=shapeText;
										}
										objTextFrame=null;
										objText=null;
										objHasText=null;
										GC.Collect();
										GC.WaitForPendingFinalizers();
									}
									objShape=null;
									objHasTextFrame=null;

									GC.Collect();
									GC.WaitForPendingFinalizers();
								}
								objSlide=null;
								objShapes=null;
								objShapeCount=null;
								GC.Collect();
								GC.WaitForPendingFinalizers();
							}

							text=text.Replace("\r","\n");

							alParts.Add(text);

						}
						catch (Exception ex)
						{
							ShowCommandError("An error occured during search",ex);
							continue;
						}
						finally
						{
							try
							{
								// If the presentation never opened, objPresentation is null and
								// this call throws, which the empty catch absorbs; the culture is
								// restored either way.
								objPresentation.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,objPresentation,null);
							}
							catch
							{
							}
							Thread.CurrentThread.CurrentCulture=savedCulture;

							objPresentation=null;
							objSlides=null;
							objShape=null;
							objTextFrame=null;
							objHasTextFrame=null;
							objHasText=null;
							objSlide=null;
							objShapes=null;
							objShapeCount=null;
							objSlideCount=null;
							objTextRange=null;
							objText=null;
							GC.Collect();
							GC.WaitForPendingFinalizers();

						}

					}
					else if (sc.chkMicrosoftWord && 
						(alSearchedFiles[r].ToString().ToLower().EndsWith(".xls")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".xlsx")
						|| alSearchedFiles[r].ToString().ToLower().EndsWith(".ods")
						))
					{
						// Each non-empty cell is its own part with its own context, so
						// alContexts[p] gives the worksheet, row and column of a match in part p.
						// Cells are read through FormulaR1C1, so a formula cell is searched as its
						// formula text in R1C1 form.
						IsExcel=true;

						Object objWorkbooks=null;
						Object objWorkbook=null;
						Object objWorksheets=null;
						Object objWorksheetCount=null;
						Object objWorksheet=null;
						Object objFirstRow=null;	
						Object objRowCount=null;
						Object objRows=null;
						Object objUsedRange=null;
						Object objColumns=null;
						Object objColumnCount=null;
						Object objCell=null;	
						Object objFirstColumn=null;
						Object objFormula=null;
						try
						{
							Thread.CurrentThread.CurrentCulture=enUsCulture;

							clsModule.CreateExcelApplication();
							String filename = alSearchedFiles[r].ToString();

							objWorkbooks=clsModule.ExcelApp.GetType().InvokeMember("Workbooks",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,clsModule.ExcelApp,null,enUsCulture);
							objWorkbook=objWorkbooks.GetType().InvokeMember("Open",BindingFlags.InvokeMethod,null,objWorkbooks,new object[]{filename,System.Reflection.Missing.Value,false},enUsCulture);
							Thread.Sleep(100);

							objWorksheets=objWorkbook.GetType().InvokeMember("Worksheets",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objWorkbook,null);
							objWorksheetCount=objWorksheets.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objWorksheets,null);
							int worksheetCount=(int)objWorksheetCount;
							for (int i=1;i<=worksheetCount;i++)
							{
								objWorksheet=objWorksheets.GetType().InvokeMember("Worksheets",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objWorkbook,new object[]{i});
								objUsedRange=objWorksheet.GetType().InvokeMember("UsedRange",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objWorksheet,null);
								objRows=objUsedRange.GetType().InvokeMember("Rows",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objUsedRange,null);
								objFirstRow=objUsedRange.GetType().InvokeMember("Row",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objUsedRange,null);
								objRowCount=objRows.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objRows,null);

								int rowCount2=(int)objRowCount;
								int rowFirst2=(int)objFirstRow;

								objColumns=objUsedRange.GetType().InvokeMember("Columns",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objUsedRange,null);
								objFirstColumn=objUsedRange.GetType().InvokeMember("Column",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objUsedRange,null);
								objColumnCount=objColumns.GetType().InvokeMember("Count",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objColumns,null);
								
								int colCount2=(int)objColumnCount;
								int colFirst2=(int)objFirstColumn;
								// The row and column loops start at the used range's first row and
								// column, as reported by Row and Column, because the used range
								// need not begin at the first cell.
								for (int j=rowFirst2;j<rowFirst2+rowCount2+1;j++)
								{
									for (int k=colFirst2;k<colFirst2+colCount2+1;k++)
									{

										objCell=objWorksheet.GetType().InvokeMember("Cells",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objWorksheet,new object[]{j,k});
										objFormula=objCell.GetType().InvokeMember("FormulaR1C1",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objCell,null);

										// Empty cells produce neither a part nor a context, which
										// keeps the two lists the same length.
										string Val=objFormula.ToString();
										if (Val!=String.Empty)
										{
											SearchResultExcelContext cont=new SearchResultExcelContext();
											cont.Row=j;
											cont.Col=k;
											cont.Worksheet=i;
											alContexts.Add(cont);

											alParts.Add(Val);
										}
										objCell=null;
										objFormula=null;
										GC.Collect();
										GC.WaitForPendingFinalizers();


									}


								}
								objFirstColumn=null;
								objRows=null;
								objRowCount=null;
								objWorksheet=null;
								objUsedRange=null;
								objFirstRow=null;
								objColumns=null;
								objColumnCount=null;
								GC.Collect();
								GC.WaitForPendingFinalizers();
							}
						}
						catch (Exception ex)
						{
							ShowCommandError("An error occured during search",ex);
							continue;
						}
						finally
						{
							try
							{
								// As with presentations, a workbook that never opened makes Close
								// throw into the empty catch; the culture is restored after it.
								objWorkbook.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,objWorkbook,null);
							}
							catch
							{
							}
							Thread.CurrentThread.CurrentCulture=savedCulture;

							objWorkbooks=null;
							objWorkbook=null;
							objWorksheets=null;
							objWorksheetCount=null;
							objWorksheet=null;
							objFirstRow=null;
							objRowCount=null;
							objRows=null;
							objUsedRange=null;
							objColumns=null;
							objColumnCount=null;
							objCell=null;
							objFirstColumn=null;
							objFormula=null;
							GC.Collect();
							GC.WaitForPendingFinalizers();

						}

					}			
					else
					{
						// BinaryFilesHelper.BinaryFiles is read as a queue: only its first entry
						// is compared, and it is removed when it names the current file. A binary
						// file is therefore recognised only when that list holds the binary files
						// in the same order as alSearchedFiles.
						if (BinaryFilesHelper.BinaryFiles.Count>0 && BinaryFilesHelper.BinaryFiles[0]==alSearchedFiles[r].ToString())
						{
							IsBinary=true;
							BinaryFilesHelper.BinaryFiles.RemoveAt(0);
						}
						// The reader is created outside the inner try. A file that cannot be
						// opened is reported by the outer catch as an error during search, while a
						// failure in reading is reported as Could not read file; both cases go on
						// with the next file.
						using (StreamReader reader=new StreamReader(alSearchedFiles[r].ToString(),defaultEncoding,DefaultEncodingAutoDetect))

						{
							try
							{
								text=reader.ReadToEnd();
								alParts.Add(text);
							}

							catch (Exception ex)
							{
								ShowCommandError("Could not read file",ex);
								continue;
							}
						}

					}


					// One zero per term; each part below adds its matches to these counts.
					for (int i=0;i<criteria.SearchTerms.Count;i++)
					{
						alTermMatchCounts.Add(0);
					}

					// BreakLen is the length of the delimiter, which is added between pieces when
					// SplittedOffset is computed.
					int BreakLen=criteria.Delimiter.Length;

					for (int p=0;p<alParts.Count;p++)
					{
						string[] parts=null;
						int SplittedOffset=0;

						if (criteria.chkDelimiter)
						{
							parts=alParts[p].Split(new string[]{criteria.Delimiter}, StringSplitOptions.None);
						}
                        // Without a delimiter, the body runs once on the whole part and the break
                        // at its end leaves the loop; with one, it runs once per piece.
                        for (int q=0;!criteria.chkDelimiter || (q<parts.Length);q++)
                        {
							if (!criteria.chkDelimiter)
							{
								text=alParts[p];
							}
							else
							{
								text=parts[q];
								// SplittedOffset is the start of piece q within the part, so an
								// index in the piece plus this offset is a position in the part.
								// Example: the part ab||cde with delimiter || gives pieces ab and
								// cde; for q=1 the offset is 2+2=4, and a match at index 0 of cde
								// gets spos 4.
								if (q>0)
									SplittedOffset+=parts[q-1].Length+BreakLen;

							}
							// alTermMatches gets one MatchCollection per term evaluated, in term
							// order, so its index is the term index. A break stops the adding,
							// which leaves later terms out of this piece.
							alTermMatches=new ArrayList();  

							bool single_match=false;

							bool[] processed=null;
							
							// The terms decide together whether this piece matches. A CONTAINS
							// term that matches, or a NEAR term with a match that passes
							// NearHelper, sets single_match. A failing MUST_CONTAIN or a matching
							// MUST_NOT_CONTAIN clears it and stops the terms of this piece, and a
							// matching OR term flips it. Example: CONTAINS a and OR b both found
							// leave the piece unmatched, while either one alone keeps it.
							for (int i=0;i<criteria.SearchTerms.Count;i++)
							{
							
						
								Regex objRegex=(Regex)alRegex[i];

								bool Found=false;
						
								MatchCollection rm=null;

								try
								{

									rm=objRegex.Matches(text);
									alTermMatches.Add(rm);
									Found=rm.Count>0;	

									// processed gets one slot per match of the current term; only
									// the NEAR branch writes to it.
									if (rm.Count>0)

										processed=new bool[rm.Count];

								}
								catch (Exception ex)
								{
									// A regex failure while matching reports the error and stops
									// evaluating the terms of this piece.
									ShowCommandError("Invalid regular expression",ex);
									break;
								}


								if (criteria.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.CONTAINS)
								{
									if (Found)
									{						
										single_match=true;
										alTermMatchCounts[i]=alTermMatchCounts[i]+rm.Count;
									}
								}
								else if (criteria.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.MUST_CONTAIN)
								{
									if (!Found)
									{
										single_match=false;
										break;
									}
									alTermMatchCounts[i]=alTermMatchCounts[i]+rm.Count;
								}
								else if (criteria.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.MUST_NOT_CONTAIN)
								{
									if (Found)
									{										
										single_match=false;
										// The term's running count for the whole file is reset to
										// zero, not only its count in this piece.
										alTermMatchCounts[i]=0;
										break;
									}
								}
								else if (criteria.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.OR)
								{
									if (Found && single_match)
									{
										single_match=false;
									}
									else if (single_match==false && Found)
									{
										single_match=true;
										alTermMatchCounts[i]=alTermMatchCounts[i]+rm.Count;
									}
								}
								else if (criteria.SearchTerms[i].operation==(int)SearchHelper.eSearchOperation.NEAR)
								{
									bool isNear=false;
									int isNearCount=0;
									for (int j=0;j<rm.Count;j++)
									{


										// Each match of a NEAR term is tested for the near string
										// around its index. Only the matches that pass add to the
										// term's count, and one passing match is enough to set
										// single_match.
										if (NearHelper.IsNearMatch(text,(SearchTerm) criteria.SearchTerms[i],rm[j].Index))
										{
											isNear=true;
											processed[j]=true;
											isNearCount++;
											single_match=true;
										}
										else
										{
											processed[j]=false;
										}
									}
									
									if (isNear)
									{
										alTermMatchCounts[i]=alTermMatchCounts[i]+isNearCount;

									}
								}
							}

							
							if (single_match)
							{

								// The result file is created on the first piece that matches and
								// reused for the later parts and pieces of the same file. Its
								// Found is set to alTermMatchCounts.
								if (currsrf==null)
								{
									currsrf=new SearchResultFile();

									currsrf.IsWordDocument=IsWord;
									currsrf.IsPowerPointDocument=IsPowerPoint;									
									currsrf.IsExcelDocument=IsExcel;
									currsrf.IsPDFDocument=IsPDF;
									currsrf.IsBinary=IsBinary;
									currsrf.IsFileSearch=sc.chkFilename;

									// FileInfo serves both files and the folders of a name search;
									// Name and DirectoryName split the searched path.
									FileInfo fi=new FileInfo(alSearchedFiles[r].ToString());

									currsrf.Name=fi.Name;
									currsrf.Path=fi.DirectoryName;
									// A folder of a name search has no length and keeps the size
									// unset.
									if (fi.Exists)
										currsrf.SizeInKB=fi.Length/1024;
									currsrf.Date=fi.LastWriteTime;
									currsrf.FilePath=alSearchedFiles[r].ToString();
									currsrf.Found=alTermMatchCounts;				
									if (IsPowerPoint || IsPDF)
										currsrf.PartsIndexes=alPartsIndexes;

								}

								// Every match of every term evaluated in this piece is recorded,
								// including the matches of terms that did not decide the outcome.
								for (int termIndex=0;termIndex<alTermMatches.Count;termIndex++)
								{

									MatchCollection rm=(MatchCollection)alTermMatches[termIndex];

									for (int i=0;i<rm.Count;i++)
									{
								
										// Zero-length matches, such as those of a* at positions
										// without an a, are never recorded. If a piece has only
										// such matches, the file gets a result object with no
										// matches, and the Count check further down leaves it out.
										if (rm[i].Length==0)
										{
										}
										else
										{
											SearchResultMatch srm=new SearchResultMatch();
											srm.SplittedOffset=SplittedOffset;
											srm.SearchTermIndex=termIndex;
											srm.SearchResultFile=currsrf;
											// spos and epos are offsets in the whole part: the
											// index in the piece plus SplittedOffset, and that
											// value plus the match length.
											srm.spos=rm[i].Index+SplittedOffset;
											srm.epos=rm[i].Index+SplittedOffset+rm[i].Value.Length;
											srm.value=rm[i].Value;
											// ContextHelper receives the whole part together with
											// the piece offset; CharPosInLine is the context's
											// line_spos made 1-based.
											srm.SearchResultContext=ContextHelper.GetLineAndContext(alParts[p],rm[i],SplittedOffset);

											srm.CharPosInLine=srm.SearchResultContext.line_spos+1;
											srm.Groups=rm[i].Groups;
											srm.Captures=rm[i].Captures;
											srm.GroupNames=((Regex)alRegex[termIndex]).GetGroupNames();

											// A match found in the criteria's short exclusion
											// list, looked up by file path, start and text, goes
											// to ExcludedSearchResultMatches instead of the file's
											// matches. The path used here is still the extracted
											// file's path, before the archive rewrite further
											// down.
											ShortExcludedSearchResultMatch shortExcludedMatch=sc.ShortExcludedSearchResultMatches.Select(currsrf.FilePath,srm.spos,srm.value);
										
											if (IsPowerPoint)
											{
												int idx=-1;

												// When GetPPContextIdFromSpos returns a shape index,
												// PPCharPosInTextRange is the 1-based position
												// inside that shape. With shape offsets 0 and 3, a
												// match at spos 3 in the second shape gets 3-3+1=1.
												idx=OfficeSRHelper.GetPPContextIdFromSpos(alPartsIndexes,srm.spos);
											
												if (idx>=0)
												{
													srm.SearchResultPowerPointContext=(SearchResultPowerPointContext)alContexts[idx];
													srm.PPCharPosInTextRange=srm.spos-srm.SearchResultPowerPointContext.ShapeSpos+1;
												}
											}
											if (IsExcel)
											{
												// Each cell is its own part, so the cell context is
												// alContexts[p] directly.
												srm.SearchResultExcelContext=(SearchResultExcelContext)alContexts[p];
											}
											if (IsWord)
											{
												// alContexts[p] is this part's context because the
												// contexts were added in the same order as the
												// parts.
												srm.SearchResultWordContext=(SearchResultWordContext)alContexts[p];
												if (srm.SearchResultWordContext.IsNormal)
												{
													// The page of a body match comes from a range at
													// (1,1) whose start is moved forward by spos
													// characters and then asked for its page through
													// Information. Header and footer matches get no page
													// here.
													range=doc.GetType().InvokeMember("Range",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,doc,new Object[]{start,end});
													range.GetType().InvokeMember("MoveStart",BindingFlags.InvokeMethod,null,range,new Object[]{MSWORD_CHARACTER,srm.spos});


													pages=range.GetType().InvokeMember("Information",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,range,new Object[]{MSWORD_PAGE_NUMBER});

													srm.PDFPage=(int)pages;

													range=null;
													pages=null;
													GC.Collect();
													GC.WaitForPendingFinalizers();

												}

											}										
											if (shortExcludedMatch!=null)
											{

												sc.ExcludedSearchResultMatches.Add(srm);

											}
											else
											{
												currsrf.AddSearchResultMatch(srm);
											}
										}
									}
								}
							}
							if (criteria.chkDelimiter==false)
								break;
						}
					}

						// A file whose parts set no match gets no result at all.
						if (currsrf==null)
							continue;

						int MatchesPassed=0;
						// m advances only when the match is kept, because Remove shifts the next
						// match into slot m.
						for (int m=0;m<currsrf.SearchResultMatches.Count;)
						{
														
							SearchResultMatch srm=(SearchResultMatch)currsrf.SearchResultMatches[m];
							
							if (currsrf.IsWordDocument)
							{
								// Header and footer matches skip every per-match filter below and
								// do not count toward mindex.
								if (srm.SearchResultWordContext.IsHeader || srm.SearchResultWordContext.IsFooter)
								{
									m++;
									continue;
								}
							}

							bool IsFiltered=false;
							int pagenum=-1;

							// pagenum is the page of a word processor match, the page plus one for
							// PDFs, the worksheet for workbooks and the slide for presentations.
							// For plain text it stays -1, and the page filters are skipped.
							if (currsrf.IsWordDocument)
								pagenum=srm.PDFPage;		
							else if (currsrf.IsPDFDocument)
								pagenum=srm.PDFPage+1;		
							else if (currsrf.IsExcelDocument)
								pagenum=srm.SearchResultExcelContext.Worksheet;
							else if (currsrf.IsPowerPointDocument)
								pagenum=srm.SearchResultPowerPointContext.Slide;
						

							// Both slots are checked, so a match must pass every filter that is
							// set. Example: slot 1 AT_LEAST 2 and slot 2 AT_MOST 4 keep pages 2 to
							// 4.
							if (pagenum>=0)
							{

								if (criteria.CMB_PAGE_NUMBER1==(int)SearchHelper.eCountType.EQUAL)
								{
									if (pagenum!=criteria.PAGE_NUMBER1)
										IsFiltered=true;


								}
								if (criteria.CMB_PAGE_NUMBER2==(int)SearchHelper.eCountType.EQUAL)
								{
									if (pagenum!=criteria.PAGE_NUMBER2)
										IsFiltered=true;


								}
								if (criteria.CMB_PAGE_NUMBER1==(int)SearchHelper.eCountType.AT_LEAST)
								{
									if (pagenum<criteria.PAGE_NUMBER1)
										IsFiltered=true;
								}
								if (criteria.CMB_PAGE_NUMBER2==(int)SearchHelper.eCountType.AT_LEAST)
								{
									if (pagenum<criteria.PAGE_NUMBER2)
										IsFiltered=true;
								}
								if (criteria.CMB_PAGE_NUMBER1==(int)SearchHelper.eCountType.AT_MOST)
								{
									if (pagenum>criteria.PAGE_NUMBER1)
										IsFiltered=true;
								}
								if (criteria.CMB_PAGE_NUMBER2==(int)SearchHelper.eCountType.AT_MOST)
								{
									if (pagenum>criteria.PAGE_NUMBER2)
										IsFiltered=true;
								}

							}


							// CharPosInLine is 1-based, the same base as the filter values.
							if (criteria.CMB_CHAR_INDEX1==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.CharPosInLine!=criteria.CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_CHAR_INDEX2==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.CharPosInLine!=criteria.CHAR_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_CHAR_INDEX1==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.CharPosInLine<criteria.CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_CHAR_INDEX2==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.CharPosInLine<criteria.CHAR_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_CHAR_INDEX1==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.CharPosInLine>criteria.CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_CHAR_INDEX2==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.CharPosInLine>criteria.CHAR_INDEX2)
									IsFiltered=true;
							}

							// Positions in the file count from 1, as the filter values do.
							if (criteria.CMB_FILE_CHAR_INDEX1==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.spos+1!=criteria.FILE_CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_FILE_CHAR_INDEX2==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.spos+1!=criteria.FILE_CHAR_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_FILE_CHAR_INDEX1==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.spos+1<criteria.FILE_CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_FILE_CHAR_INDEX2==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.spos+1<criteria.FILE_CHAR_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_FILE_CHAR_INDEX1==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.spos+1>criteria.FILE_CHAR_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_FILE_CHAR_INDEX2==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.spos+1>criteria.FILE_CHAR_INDEX2)
									IsFiltered=true;
							}
							// line_number comes from the context that ContextHelper built for the
							// match.
							if (criteria.CMB_LINE_NUMBER1==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.SearchResultContext.line_number!=criteria.LINE_NUMBER1)
									IsFiltered=true;
							}
							if (criteria.CMB_LINE_NUMBER2==(int)SearchHelper.eCountType.EQUAL)
							{
								if (srm.SearchResultContext.line_number!=criteria.LINE_NUMBER2)
									IsFiltered=true;
							}
							if (criteria.CMB_LINE_NUMBER1==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.SearchResultContext.line_number<criteria.LINE_NUMBER1)
									IsFiltered=true;
							}
							if (criteria.CMB_LINE_NUMBER2==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (srm.SearchResultContext.line_number<criteria.LINE_NUMBER2)
									IsFiltered=true;
							}
							if (criteria.CMB_LINE_NUMBER1==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.SearchResultContext.line_number>criteria.LINE_NUMBER1)
									IsFiltered=true;
							}
							if (criteria.CMB_LINE_NUMBER2==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (srm.SearchResultContext.line_number>criteria.LINE_NUMBER2)
									IsFiltered=true;
							}

							// mindex is the 1-based position among the matches that pass the
							// other filters, so matches they remove no longer count. Example: if
							// match 1 was filtered out by its line, the next match is checked as
							// mindex 1.
							if (!IsFiltered) MatchesPassed++;
							int mindex=MatchesPassed;

							if (criteria.CMB_MATCH_INDEX1==(int)SearchHelper.eCountType.EQUAL)
							{
								if (mindex!=criteria.MATCH_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_MATCH_INDEX2==(int)SearchHelper.eCountType.EQUAL)
							{
								if (mindex!=criteria.MATCH_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_MATCH_INDEX1==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (mindex<criteria.MATCH_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_MATCH_INDEX2==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (mindex<criteria.MATCH_INDEX2)
									IsFiltered=true;
							}
							if (criteria.CMB_MATCH_INDEX1==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (mindex>criteria.MATCH_INDEX1)
									IsFiltered=true;
							}
							if (criteria.CMB_MATCH_INDEX2==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (mindex>criteria.MATCH_INDEX2)
									IsFiltered=true;
							}

							if (IsFiltered)
							{
								// A removed match is also taken out of
								// ExcludedSearchResultMatches. Its term's count drops by one but
								// never below zero, so totalMatch below counts only the kept
								// matches.
								currsrf.SearchResultMatches.Remove(srm);
								criteria.ExcludedSearchResultMatches.Remove(srm);
								if (currsrf.Found[srm.SearchTermIndex]>0)
									currsrf.Found[srm.SearchTermIndex]--;
							}
							else
							{
								m++;
							}

						}

						// totalMatch is the sum of the per-term counts after the filtering above.
						// Example: counts 3 and 2 give 5, and a slot set to ATLEAST 6 drops the
						// file. A file left without any matches is not saved at all.
						int totalMatch=0;
						bool SaveResult=true;
						if (currsrf.SearchResultMatches.Count>0)
						{
					
							for (int i=0;i<currsrf.Found.Count;i++)
							{
								totalMatch+=currsrf.Found[i];
							}


							if (criteria.CMB_MATCH_COUNT1==(int)SearchHelper.eCountType.EQUAL)
							{
								if (totalMatch!=criteria.MATCH_COUNT1)
									SaveResult=false;
							}
							if (criteria.CMB_MATCH_COUNT2==(int)SearchHelper.eCountType.EQUAL)
							{
								if (totalMatch!=criteria.MATCH_COUNT2)
									SaveResult=false;
							}
							if (criteria.CMB_MATCH_COUNT1==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (totalMatch<criteria.MATCH_COUNT1)
									SaveResult=false;
							}
							if (criteria.CMB_MATCH_COUNT2==(int)SearchHelper.eCountType.AT_LEAST)
							{
								if (totalMatch<criteria.MATCH_COUNT2)
									SaveResult=false;
							}
							if (criteria.CMB_MATCH_COUNT1==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (totalMatch>criteria.MATCH_COUNT1)
									SaveResult=false;
							}
							if (criteria.CMB_MATCH_COUNT2==(int)SearchHelper.eCountType.AT_MOST)
							{
								if (totalMatch>criteria.MATCH_COUNT2)
									SaveResult=false;
							}

							if (SaveResult)
							{

								if (currsrf.SearchResultMatches.Count>0)
								{

									// A file extracted from an archive is reported under the
									// archive: FilePath becomes the archive's folder joined with
									// the name that CustomArchive gives the inner file. The
									// extracted and archive paths are kept on the result, and the
									// replace step skips such files.
									int idx1=FileListHelper.ExtractedFilesList.UnCompressedFilepaths.IndexOf(currsrf.FilePath);
				
									if (idx1>=0)
									{

										currsrf.IsArchive=true;
										currsrf.UnCompressedFilepath=currsrf.FilePath;
										currsrf.CompressedFilepath=FileListHelper.ExtractedFilesList.CompressedFilepaths[idx1];
										currsrf.InitialCompressedFilepath=FileListHelper.ExtractedFilesList.InitialCompressedFilepaths[idx1];
										currsrf.FilePath=Path.GetDirectoryName(FileListHelper.ExtractedFilesList.CompressedFilepaths[idx1])+@"\"+CustomArchive.GetUnCompressedFileName(currsrf.UnCompressedFilepath,currsrf.CompressedFilepath);
										currsrf.Path=Path.GetDirectoryName(currsrf.FilePath);

									}

									// Files on the criteria's excluded-file list go to
									// ExcludedSearchResultFiles instead, matched by their path
									// after the archive rewrite.
									int excludedIndex=sc.ShortExcludedSearchResultFiles.IndexOf(currsrf.FilePath);
									if (excludedIndex<0)
									{
								
								
										// FilterByIndexes means a range of local indexes was set.
										// SkipFile drops the file but still counts its matches,
										// and StopSearch ends the search after this file.
										bool FilterByIndexes=false;
										bool SkipFile=false;
										bool StopSearch=false;
										int FromIndex=-1;
										int ToIndex=-1;
										int FromIndex2=-1;
										int ToIndex2=-1;

										// srs.TotalMatchesForMatchIndexAll counts the matches of
										// all earlier files that reached this point, skipped ones
										// included. Global index N therefore falls in this file
										// when it is above that total and at most curr_totalmatch.
										// FromIndex and ToIndex, and their slot 2 twins, are
										// zero-based positions in this file's match list.
										int curr_totalmatch=srs.TotalMatchesForMatchIndexAll+totalMatch;

									
										if (criteria.CMB_MATCH_INDEX_ALL1>0 || criteria.CMB_MATCH_INDEX_ALL2>0)
										{

											// Example: 4 earlier matches and 3 here give
											// curr_totalmatch 7, and EQUAL 6 keeps only local
											// index 6-4-1=1, the file's second match.
											if (criteria.CMB_MATCH_INDEX_ALL1==(int)SearchHelper.eCountType.EQUAL)
											{
												if (criteria.MATCH_INDEX_ALL1<=curr_totalmatch && criteria.MATCH_INDEX_ALL1>srs.TotalMatchesForMatchIndexAll)
												{
													FromIndex=criteria.MATCH_INDEX_ALL1-srs.TotalMatchesForMatchIndexAll-1;
													ToIndex=criteria.MATCH_INDEX_ALL1-srs.TotalMatchesForMatchIndexAll-1;
													FilterByIndexes=true;
												}

											}	
											if (criteria.CMB_MATCH_INDEX_ALL2==(int)SearchHelper.eCountType.EQUAL)
											{
												if (criteria.MATCH_INDEX_ALL2<=curr_totalmatch && criteria.MATCH_INDEX_ALL2>srs.TotalMatchesForMatchIndexAll)
												{
													FromIndex=criteria.MATCH_INDEX_ALL2-srs.TotalMatchesForMatchIndexAll-1;
													ToIndex=criteria.MATCH_INDEX_ALL2-srs.TotalMatchesForMatchIndexAll-1;
													FilterByIndexes=true;
												}

											}	
											// AT_LEAST keeps matches from the target onward. With
											// 4 earlier and 3 here, ATLEAST 6 keeps local indexes
											// 1 to 2; ATLEAST 9 skips the file but still adds its
											// 3 matches to the running total; ATLEAST 3 sets no
											// range and keeps all of them.
											if (criteria.CMB_MATCH_INDEX_ALL1==(int)SearchHelper.eCountType.AT_LEAST)
											{
												if (criteria.MATCH_INDEX_ALL1>curr_totalmatch)
												{
													SkipFile=true;
												}
												else if (criteria.MATCH_INDEX_ALL1<=curr_totalmatch && criteria.MATCH_INDEX_ALL1>srs.TotalMatchesForMatchIndexAll)
												{
													FromIndex=criteria.MATCH_INDEX_ALL1-srs.TotalMatchesForMatchIndexAll-1;
													ToIndex=curr_totalmatch-srs.TotalMatchesForMatchIndexAll-1;
													FilterByIndexes=true;
												}


											}	
											if (!SkipFile && !StopSearch)
											{
												if (criteria.CMB_MATCH_INDEX_ALL2==(int)SearchHelper.eCountType.AT_LEAST)
												{
													if (criteria.MATCH_INDEX_ALL2>curr_totalmatch)
													{
														SkipFile=true;
													}
													else if (criteria.MATCH_INDEX_ALL2<=curr_totalmatch && criteria.MATCH_INDEX_ALL2>srs.TotalMatchesForMatchIndexAll)
													{
														FromIndex2=criteria.MATCH_INDEX_ALL2-srs.TotalMatchesForMatchIndexAll-1;
														ToIndex2=curr_totalmatch-srs.TotalMatchesForMatchIndexAll-1;
														FilterByIndexes=true;
													}


												}	
											}
											if (!SkipFile && !StopSearch)
											{

												// AT_MOST keeps matches up to the target and then
												// ends the whole search after this file. With 4
												// earlier and 3 here, ATMOST 5 keeps local index 0
												// only. A target below the earlier total skips this
												// file and stops at once. The StopSearch return runs
												// inside the try, so the finally that closes an open
												// document still runs.
												if (criteria.CMB_MATCH_INDEX_ALL1==(int)SearchHelper.eCountType.AT_MOST)
												{

													if (criteria.MATCH_INDEX_ALL1<srs.TotalMatchesForMatchIndexAll )
													{
														SkipFile=true;
														StopSearch=true;
													}
													else if (criteria.MATCH_INDEX_ALL1>=srs.TotalMatchesForMatchIndexAll && criteria.MATCH_INDEX_ALL1<=curr_totalmatch)
													{
														FromIndex=0;
														ToIndex=criteria.MATCH_INDEX_ALL1-srs.TotalMatchesForMatchIndexAll-1;
														FilterByIndexes=true;
														StopSearch=true;

													}


												}	
											}
											if (!SkipFile && !StopSearch)
											{

												if (criteria.CMB_MATCH_INDEX_ALL2==(int)SearchHelper.eCountType.AT_MOST)
												{

													if (criteria.MATCH_INDEX_ALL2<srs.TotalMatchesForMatchIndexAll )
													{
														SkipFile=true;
														StopSearch=true;
													}
													else if (criteria.MATCH_INDEX_ALL2>=srs.TotalMatchesForMatchIndexAll && criteria.MATCH_INDEX_ALL2<=curr_totalmatch)
													{
														FromIndex2=0;
														ToIndex2=criteria.MATCH_INDEX_ALL2-srs.TotalMatchesForMatchIndexAll-1;
														FilterByIndexes=true;
														StopSearch=true;
													}


												}	
											}

											int KeptMatches=0;
											// When both slots set a range, a match is kept only if
											// its index lies in both, so slot 2's range narrows
											// slot 1's.
											if (!SkipFile && FilterByIndexes)
											{

												ArrayList idxsToKeep=new ArrayList();
									
												for (int i=0;i<currsrf.SearchResultMatches.Count;i++)
												{
													bool toKeep=true;
													if (FromIndex!=-1 && ToIndex!=-1)
													{
														if (!(i>=FromIndex && i<=ToIndex))
														{
															toKeep=false;
														}
													}

													if (toKeep)
													{
														if (FromIndex2!=-1 && ToIndex2!=-1)
														{
															if (!(i>=FromIndex2 && i<=ToIndex2))
															{
																toKeep=false;
															}
														}

														if (toKeep)
															idxsToKeep.Add(i);
													}

												}

												// The count of kept matches, which is what gets
												// added to TotalMatches.
												KeptMatches=idxsToKeep.Count;

												int removedCount=0;
												int originalCount=currsrf.SearchResultMatches.Count;
												for (int i=0;i<originalCount;i++)
												{
													// i-removedCount reads the live list after removals.
													// removedCount counts items already removed, so i stays
													// the original index tested against idxsToKeep.
													// Example: after removing index 0, original index 1
													// is at slot 0.
													SearchResultMatch srm=(SearchResultMatch)currsrf.SearchResultMatches[i-removedCount];
													if (idxsToKeep.IndexOf(i)<0)
													{
														currsrf.SearchResultMatches.Remove(srm);

														if (currsrf.Found[srm.SearchTermIndex]>0)
															currsrf.Found[srm.SearchTermIndex]--;
														removedCount++;
													}
						
												}

												// TotalMatches counts only the kept matches, while
												// TotalMatchesForMatchIndexAll adds every match of
												// the file, so global indexes go on counting the
												// matches this filter dropped.
												srs.TotalFiles++;
												srs.TotalMatches+=KeptMatches;
												srs.TotalMatchesForMatchIndexAll+=totalMatch;
												alSearchResults.Add(currsrf);

											}
											else if (SkipFile)
											{
												srs.TotalMatchesForMatchIndexAll+=totalMatch;								
											}
											else
											{
												srs.TotalFiles++;
												srs.TotalMatches+=totalMatch;											
												srs.TotalMatchesForMatchIndexAll+=totalMatch;											
												alSearchResults.Add(currsrf);

											}

											// Returning here ends the search of further files; the matches kept
											// so far are the results.
											if (StopSearch)
												{ sc.SearchResultFiles=alSearchResults; return true; }
										}
										else
										{
											// Without the global index filters, the running total
											// for them is not updated, as only those filters read
											// it.
											srs.TotalFiles++;
											srs.TotalMatches+=totalMatch;											

											alSearchResults.Add(currsrf);

										}

									}
									else
									{
										sc.ExcludedSearchResultFiles.Add(currsrf);
									}
							   
								}

							}

						}


				}
				catch (Exception ex)
				{
					// Any other error in this file is reported, and the loop goes on with the next
					// file. Nothing recorded for this file is kept, since a file is added to
					// alSearchResults only at the end of its processing.
					ShowCommandError("An error occured during search",ex);
				}
				finally
				{
					// Only the word processor document is closed here; presentations and workbooks
					// are closed in their own finally blocks. The Close call is wrapped because
					// doc may never have opened.
					if (IsWord)
					{
						try
						{
							doc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,doc,null);

						}
						catch
						{
						}
						doc=null;
						docs=null;
						contentText=null;
						content=null;
						range=null;
						pageCount=null;
						pages=null;

						headerText=null;
						headerRange=null;
						header=null;
						headers=null;
						footerText=null;
						footerRange=null;
						footer=null;
						footers=null;
						sections=null;
						sectionCount=null;
						section=null;
						headerCount=null;
						footerCount=null;

				
						GC.Collect();
						GC.WaitForPendingFinalizers();

					}
				}
			}
			// Replaces the criteria's SearchResultFiles, which GetFilesToSearch read at the start
			// for a search within results.
			sc.SearchResultFiles=alSearchResults;
			return true;
		}

		/// <summary>
		/// Runs the search for one criteria object, prints each found file with its match count,
		/// and applies the replace when ReplaceAction is not NONE. It returns false only when the
		/// search could not run, which makes ExecuteSearch skip the actions; replace errors are
		/// reported and the method still returns true.
		/// </summary>
		private bool ExecuteSearchReplace(SearchCriteria sc)
		{
			// The worker is not started here. It is passed so SearchFiles can poll
			// CancellationPending between files, and nothing here calls CancelAsync.
			BackgroundWorker bwGetFilesToSearch=new BackgroundWorker();
			bwGetFilesToSearch.WorkerReportsProgress=true;
			if (!SearchFiles(sc,bwGetFilesToSearch))
			{
				DisplayUsageMessage();
				return false;
			}
			ArrayList alSearchResults=sc.SearchResultFiles;
			// Each found file with its number of matches.
			for (int i=0;i<alSearchResults.Count;i++)
				Console.WriteLine(((SearchResultFile)alSearchResults[i]).FilePath+" : "+((SearchResultFile)alSearchResults[i]).SearchResultMatches.Count);
			System.Text.Encoding defaultEncoding=SettingsHelper.GetSearchDefaultEncoding();
			bool DefaultEncodingAutoDetect=SettingsHelper.GetSearchDefaultEncodingAutoDetect();
			int ReplaceAction;

			ReplaceAction=sc.ReplaceAction;

			try
			{
				if (ReplaceAction!=(int)ReplaceHelper.eReplaceAction.NONE)
				{
					// A replace text that starts with the translated "Replace with file : " prefix
					// names a file whose whole content becomes the replacement. If that file does
					// not exist, the error is reported and the method returns true, so the actions
					// still run on the found files without any replace.
					if (sc.ReplaceText.StartsWith(TranslateHelper.Translate("Replace with file : ")))
					{
						int pos=TranslateHelper.Translate("Replace with file : ").Length;
						string filepath=sc.ReplaceText.Substring(pos,sc.ReplaceText.Length-pos);

						if (!File.Exists(filepath))
						{
							ShowCommandError("Please specify a valid replace file");
							return true;
						}
					}

					string replacetext="";

					if (sc.ReplaceText.StartsWith(TranslateHelper.Translate("Replace with file : ")))
					{
						string file=sc.ReplaceText.Substring(TranslateHelper.Translate("Replace with file : ").Length,sc.ReplaceText.Length-TranslateHelper.Translate("Replace with file : ").Length);
						using (StreamReader reader=new StreamReader(file,defaultEncoding,DefaultEncodingAutoDetect))
						{
							replacetext=reader.ReadToEnd();
						}
					}
					else
					{
						// Escape sequences are turned into characters only for typed text, and
						// only when the setting is on; text read from a file is used as it is.
						replacetext=sc.ReplaceText;
						if (SettingsHelper.ReplaceEscapeSequences)
							replacetext=StringHelper.StringFromCSharpLiteral(replacetext);
					}

					int ReplaceCount=0;
					// No window asks here: every replace is confirmed, and the confirmation object
					// the replace reads is made but never shown.
					ReplaceHelper.CONFIRM_ALL_FOR_ALL_FILES=true;
					if (frmReplaceConfirmation.Instance==null)
						new frmReplaceConfirmation();
					for (int i=0;i<alSearchResults.Count;i++)
					{
						SearchResultFile srf=null;
						try
						{
							srf=(SearchResultFile)alSearchResults[i];
							// Matches found inside archives are listed but not replaced.
							if (srf.IsArchive) continue;
							// ReplaceCount sums what ReplaceHelper returns for each file; the
							// summary line below counts every result file, archive entries
							// included.
							ReplaceCount+=ReplaceHelper.ReplaceForSearchResultFile(srf,replacetext,null,ReplaceAction,sc.RetainModifiedTimestampOnReplace);

						}
						catch (Exception ex2)
						{
							// A failure in one file is reported, and the loop goes on with the
							// next file.
							ShowCommandError("Error could not replace text for file :"+srf.FilePath,ex2);
						}
					}

					Console.WriteLine(TranslateHelper.Translate("Matches Replaced") +" : "+ ReplaceCount +" "+TranslateHelper.Translate("in")+" "+ alSearchResults.Count +" "+TranslateHelper.Translate("Files"));
				}

			}
			catch (Exception ex)
			{
				ShowCommandError("An error occured",ex);

			}
			return true;
		}


	}
}
