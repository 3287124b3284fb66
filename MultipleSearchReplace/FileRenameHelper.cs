/*
 * Renames one file or directory by applying the stored search matches to the last component of its
 * path. Each match is edited into the name in turn and can be shown in a confirmation dialog, then
 * the item is moved on disk under the new name, optionally keeping its last write time. Positions
 * of later matches are shifted after every edit, so the offsets stay valid as the name changes
 * length. Directory renames are recorded in the static ChangedDirectories list, and
 * GetChangedFilepath reads that list to find items that sit under an already-renamed directory.
 * Static flags on ReplaceHelper carry the user's confirm-all and skip-all choices across calls.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	public class FileRenameHelper
	{
		/// <summary>
		/// Shared by every call: an entry is added each time a directory is renamed, and
		/// GetChangedFilepath reads the list to map original paths to current ones. Nothing here
		/// removes entries.
		/// </summary>
		public static List<RenamedDirectory> ChangedDirectories = new List<RenamedDirectory>();

		/// <summary>
		/// Returns -1 when the search is cancelled and 0 when the new path equals the old one
		/// ignoring case. Otherwise it returns the number of matches accepted. It changes the
		/// spos/epos of srf's matches, removes selected matches from srf and the result lists, and
		/// may set the static confirm/skip flags.
		/// </summary>
		public static Int32 ForFileSearchReplaceForSearchResultFile(SearchResultFile srf, string replace_text, ListBox.SelectedIndexCollection selected_indexes, Int32 ReplaceAction, bool KeepTimestamp)
		{
			SearchResultMatch srm;
			Int32 total_delta_replaced;
			Boolean do_evaluate;
			String srm_String;
			Boolean stop_searching_errors;
			String search_text_replace_text;
			Boolean current_srf_confirmation_ok_for_all;
			bool IsAFile;
			DateTime OriginalDateTime;
			bool isKeepTimestampChecked;
			Int32 delta_replaced;
			int selindex;
			int spm_count;
			Int32 begin;
			Int32 end;

			total_delta_replaced = 0;
			do_evaluate = true;
			stop_searching_errors = false;
			current_srf_confirmation_ok_for_all = false;
			begin = 0;
			end = 0;

			// The stored path may lie under a directory that an earlier call renamed, so it is
			// resolved to where the item is now.
			string tmp_FilePath = GetChangedFilepath(srf.FilePath);

			search_text_replace_text = replace_text;
			// Anything that is not an existing file is handled as a directory for the timestamp
			// and the move.
			IsAFile = File.Exists(tmp_FilePath);
			Int32 cnt_confirm = 0;


			// Now is only a default; the value is used only when KeepTimestamp is set, and then it
			// is replaced by the real last write time.
			OriginalDateTime = DateTime.Now;
			isKeepTimestampChecked = KeepTimestamp;
			if (isKeepTimestampChecked)
			{
				if (IsAFile)
				{
					//FIle
					FileInfo f = new FileInfo(tmp_FilePath);
					OriginalDateTime = f.LastWriteTime;
				}
				else
				{
					//Directory
					DirectoryInfo d = new DirectoryInfo(tmp_FilePath);
					OriginalDateTime = d.LastWriteTime;
				}
			}


			String FileName;
			FileName = "";

			// Only the leaf name is edited, and match positions index into this string.
			FileName = Path.GetFileName(tmp_FilePath);

			delta_replaced = 0;
			int spm_number;
			int curspm;
			spm_count = 0;
			spm_number = -1;
			// A null selection means every match is processed in list order; otherwise only the
			// selected indexes are processed.
			if (selected_indexes == null)
			{
				spm_number = srf.SearchResultMatches.Count;
			}
			else
			{
				spm_number = selected_indexes.Count;
			}
			curspm = -1;

			for (spm_count = 0; spm_count < spm_number; spm_count++)
			{
				// Cancelling stops before any rename happens.
				if (frmMain.Instance != null && frmMain.Instance.CancelledSearch)
				{
					return -1;
				}
				if (stop_searching_errors || ReplaceHelper.SKIP_ALL_FOR_ALL_FILES)
				{
					break;
				}
				delta_replaced = 0;

				if (selected_indexes == null)
				{
					curspm = spm_count;
				}
				else
				{
					curspm = selected_indexes[spm_count];
				}
				srm = (SearchResultMatch)srf.SearchResultMatches[curspm];

				replace_text = ReplaceHelper.ReplaceGroupsAndCaptures(search_text_replace_text, srm);
				if (frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs)
					ReplaceAction = ReplaceHelper.ReplaceGroupsReplaceAction(srm);

				// Check if Replace from File is on
				if (frmMain.Instance != null && frmMain.Instance.ReplaceListValues != null)
				{
					// Replace-from-list overrides the computed text and cycles through the values:
					// with 3 values the matches take indexes 0,1,2,0,... The index is kept on
					// frmMain, so it carries on into the next file.
					replace_text = frmMain.Instance.ReplaceListValues[frmMain.Instance.ReplaceListIndex];
					frmMain.Instance.ReplaceListIndex++;
					if (frmMain.Instance.ReplaceListIndex >= frmMain.Instance.ReplaceListValues.Length)
						frmMain.Instance.ReplaceListIndex = 0;
				}

				srm_String = "";
				try
				{
					// Out-of-range positions leave srm_String empty, so the check against
					// srm.value below fails and the match is skipped with a warning.
					srm_String = FileName.Substring(srm.spos, srm.epos - srm.spos);
				}
				catch { }

				String old_FileName = FileName;
				Int32 old_delta_replaced = delta_replaced;
				Int32 fallback_line_index;
				Int32 start_line_index;
				Int32 end_line_index;

				fallback_line_index = 0;
				start_line_index = 0;
				// Walks back over up to three newlines to start a context window for the dialog. A
				// name with no newline gets LastIndexOf = -1 and falls back to 0.
				if (srm.spos > 0)
				{
					start_line_index = FileName.LastIndexOf("\n", srm.spos - 1);
					if (start_line_index > 0)
					{
						start_line_index = FileName.LastIndexOf("\n", start_line_index - 1);
						if (start_line_index > 0)
						{
							start_line_index = FileName.LastIndexOf("\n", start_line_index - 1);
							if (start_line_index < 0)
							{
								start_line_index = fallback_line_index;
							}
							else
							{
								start_line_index += "\n".Length;
							}
						}
						else
						{
							start_line_index = fallback_line_index;
						}
					}
					else
					{
						start_line_index = fallback_line_index;
					}
				}
				else
				{
					start_line_index = fallback_line_index;
				}
				// Same walk forward. For "abc.txt" with epos 3: 3 < 6, IndexOf gives -1, so the
				// end falls back to 6 and the window is the whole name.
				end_line_index = srm.epos;
				fallback_line_index = FileName.Length - 1;
				if (end_line_index < FileName.Length - 1)
				{
					end_line_index = FileName.IndexOf("\n", end_line_index + 1);
					if (end_line_index < FileName.Length - 1 && end_line_index > 0)
					{
						end_line_index = FileName.IndexOf("\n", end_line_index + 1);
						if (end_line_index < FileName.Length - 1 && end_line_index > 0)
						{
							end_line_index = FileName.IndexOf("\n", end_line_index + 1);
							if (end_line_index > FileName.Length - 1 || end_line_index < 0)
							{
								end_line_index = fallback_line_index;
							}
							else
							{
								end_line_index -= "\n".Length;
							}
						}
						else
						{
							end_line_index = fallback_line_index;
						}
					}
					else
					{
						end_line_index = fallback_line_index;
					}
				}
				else
				{
					end_line_index = fallback_line_index;
				}

				// Captured before any edit so the dialog can show the before text.
				String replacefrom = FileName.Substring(start_line_index, end_line_index - start_line_index + 1); // for confirmation

				// Protection against external modification
				if (srm_String == srm.value)
				{
					// When NearHelper.NearMatch() is true the remaining matches of this file are
					// not processed; otherwise NearHelper.NearLine is advanced.
					if (NearHelper.NearMatch())
						break;
					else
						NearHelper.NearLine++;
					if (ReplaceAction == SearchRelated.ReplaceReplace || ReplaceAction == SearchRelated.ReplaceGroups) // Swap or Replace
					{
						// For "abc.txt" with spos 0, epos 3 and replace "xy", the name becomes
						// "xy.txt" and delta_replaced is -1.
						FileName = FileName.Substring(0, srm.spos) + replace_text + FileName.Substring(srm.epos, FileName.Length - srm.epos);
						delta_replaced = delta_replaced + replace_text.Length - srm.value.Length;
					}
					else if (ReplaceAction == SearchRelated.ReplaceBetweenValues) // Replace Between
					{
						int deltatmp = 0;
						// Named groups fdbefore/fdafter are swapped for the before/after texts.
						// Group Index values are never shifted, so total_delta_replaced is added,
						// and deltatmp also moves the after group by the change the before group
						// made within this same match.
						if (frmMain.Instance.ReplaceBetweenControl.chkTextBefore.Checked)
						{
							for (int groupIndex = 0; groupIndex < srm.GroupNames.Length; groupIndex++)
							{
								if (srm.GroupNames[groupIndex] == "fdbefore")
								{
									// Group indexes still point into the name as it was searched,
									// so the running total_delta_replaced is added to reach the
									// current spot.
									FileName = FileName.Substring(0, srm.Groups[groupIndex].Index + total_delta_replaced) + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text + FileName.Substring(srm.Groups[groupIndex].Index + srm.Groups[groupIndex].Value.Length + total_delta_replaced);
									delta_replaced = delta_replaced + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[groupIndex].Value.Length;
									deltatmp = frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[groupIndex].Value.Length;
									break;
								}
							}
						}
						if (frmMain.Instance.ReplaceBetweenControl.chkTextAfter.Checked)
						{
							for (int groupIndex = 0; groupIndex < srm.GroupNames.Length; groupIndex++)
							{
								if (srm.GroupNames[groupIndex] == "fdafter")
								{

									FileName = FileName.Substring(0, srm.Groups[groupIndex].Index + total_delta_replaced + deltatmp) + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text + FileName.Substring(srm.Groups[groupIndex].Index + srm.Groups[groupIndex].Value.Length + total_delta_replaced + deltatmp);
									delta_replaced = delta_replaced + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text.Length - srm.Groups[groupIndex].Value.Length;
									break;
								}
							}
						}
					}
					else if (ReplaceAction == SearchRelated.ReplaceMatchGroup) // Replace Match Group
					{
						for (int groupIndex = 0; groupIndex < srm.GroupNames.Length; groupIndex++)
						{
							// Only the first group whose name equals the text box value is
							// replaced.
							if (srm.GroupNames[groupIndex] == frmMain.Instance.ReplaceMatchGroup.txtMatchGroupName.Text)
							{
								FileName = FileName.Substring(0, srm.Groups[groupIndex].Index + total_delta_replaced) + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text + FileName.Substring(srm.Groups[groupIndex].Index + srm.Groups[groupIndex].Value.Length + total_delta_replaced);
								delta_replaced = delta_replaced + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text.Length - srm.Groups[groupIndex].Value.Length;
								break;
							}
						}
					}
					else if (ReplaceAction == SearchRelated.ReplaceBefore) // Insert Before
					{
						FileName = FileName.Substring(0, srm.spos) + replace_text + srm.value + FileName.Substring(srm.epos, FileName.Length - srm.epos);
						// The match text stays in place, so the name grows by exactly the inserted
						// length; the same holds for Insert After.
						delta_replaced += replace_text.Length;
					}
					else if (ReplaceAction == SearchRelated.ReplaceAfter) // Insert After
					{
						FileName = FileName.Substring(0, srm.spos) + srm.value + replace_text + FileName.Substring(srm.epos, FileName.Length - srm.epos);
						delta_replaced += replace_text.Length;
					}
					else if (ReplaceAction == SearchRelated.ReplaceClear) // Remove Match
					{
						FileName = FileName.Substring(0, srm.spos) + FileName.Substring(srm.epos, FileName.Length - srm.epos);
						delta_replaced -= srm.value.Length;
					}
					else if (ReplaceAction == SearchRelated.ReplaceClearWithBlankChar) // Clear Match
					{
						// The match is overwritten with a string of the same length, so
						// delta_replaced stays 0 and later positions need no shift.
						FileName = FileName.Substring(0, srm.spos) + MiscHelper.GetClearString(srm.value.Length) + FileName.Substring(srm.epos, FileName.Length - srm.epos);
					}
					else if (ReplaceAction == SearchRelated.ReplaceDelete) // Delete Sentence
					{
						// Removes the newline-delimited segment holding the match. For "a\nb" with
						// the match at 2: begin 1, end -1 → 3, result "a", delta -2. A name with
						// no newline is cleared completely.
						if ((srm.spos + delta_replaced) >= 0)
						{
							begin = FileName.LastIndexOf("\n", srm.spos);
						}
						end = FileName.Length;
						if (srm.spos >= 0)
						{
							end = FileName.IndexOf("\n", srm.spos);
						}
						else
						{
							end = FileName.IndexOf("\n", 0);
						}
						if (begin < 0) begin = 0;
						if (end < 0) end = FileName.Length; else end++;
						String sentence = "";
						if (begin > 0)
						{
							sentence = FileName.Substring(0, begin);
						}
						if (end > 0 && (FileName.Length - end > 0)) sentence += FileName.Substring(end, FileName.Length - end);
						delta_replaced -= (end - begin);
						FileName = sentence;
					}
					// The same window as replacefrom, widened or narrowed by this match's length
					// change.
					String replaceto = FileName.Substring(start_line_index, end_line_index - start_line_index + 1 + delta_replaced);


					frmReplaceConfirmation.Instance.ReplaceFromText = replacefrom;
					frmReplaceConfirmation.Instance.ReplaceToText = replaceto;
					frmReplaceConfirmation.Instance.File = srm.SearchResultFile.FilePath;
					// Offsets are relative to the window; when it does not start at 0, two more
					// characters are subtracted.
					if (start_line_index == 0)
					{
						frmReplaceConfirmation.Instance.FromStart = srm.spos - start_line_index;
					}
					else
					{
						frmReplaceConfirmation.Instance.FromStart = srm.spos - start_line_index - "\n".Length - "\r".Length;
					}
					frmReplaceConfirmation.Instance.FromEnd = frmReplaceConfirmation.Instance.FromStart + srm.value.Length;
					frmReplaceConfirmation.Instance.ToStart = frmReplaceConfirmation.Instance.FromStart;
					frmReplaceConfirmation.Instance.ToEnd = frmReplaceConfirmation.Instance.FromStart + (srm.value.Length + delta_replaced);

					// The dialog is skipped once OK-for-all or OK-for-file is in effect. Otherwise
					// the code pumps messages until the dialog sets ResultAction.
					if (!ReplaceHelper.CONFIRM_ALL_FOR_ALL_FILES && !current_srf_confirmation_ok_for_all)
					{
						frmReplaceConfirmation.Instance.ShowConfirmation();

						while (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.NotSet)
						{
							Application.DoEvents();
						}
					}

					if ((frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OK
						 || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForAll
						 || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForFile)
						||
						ReplaceHelper.CONFIRM_ALL_FOR_ALL_FILES || current_srf_confirmation_ok_for_all)
					{
						// Process OK from Continue Replace
						if (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForAll)
						{
							// OkForAll is static and applies to all later files; OkForFile is
							// local and lasts only for the rest of this file.
							ReplaceHelper.CONFIRM_ALL_FOR_ALL_FILES = true;
						}
						else if (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForFile)
						{
							current_srf_confirmation_ok_for_all = true;
						}

						cnt_confirm++;
						// Later matches ending at or before the deleted segment's end are gone
						// with it, so spm_count moves past them.
						if (ReplaceAction == SearchRelated.ReplaceDelete) // DeleteSentence:inc index in more
						{
							for (int counttmp = spm_count + 1; counttmp < spm_number; counttmp++)
							{
								if (selected_indexes == null)
								{
									curspm = counttmp;
								}
								else
								{
									curspm = selected_indexes[counttmp];
								}
								srm = (SearchResultMatch)srf.SearchResultMatches[curspm];
								if (srm.epos <= end) spm_count++; else break;
							}
						}
					}
					else
					{
						// Process Skip from Continue Replace
						if (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.Skip
							|| frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipAll
							|| frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipFile)
						{
							// Skipping restores the name and delta from before this match, so
							// later positions are not shifted.
							FileName = old_FileName;
							delta_replaced = old_delta_replaced;

							if (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipFile)
							{
								// SkipFile ends the loop at the next iteration; SkipAll sets a
								// static flag that this loop also checks.
								stop_searching_errors = true;
							}
							else if (frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipAll)
							{
								ReplaceHelper.SKIP_ALL_FOR_ALL_FILES = true;
							}
						}
					}
					// Unticking the dialog option turns on confirm-all and stores the choice in
					// the settings.
					if (!frmReplaceConfirmation.Instance.ShowReplaceConfirmation)
					{
						ReplaceHelper.CONFIRM_ALL_FOR_ALL_FILES = true; // 3.3.0 - Add fix for checking of Always do this for all next file(s)
						Properties.Settings.Default.ShowReplaceConfirmation = false;
					}
				}
				else
				{
					// The name no longer matches the stored value here; delta stays 0 and a
					// warning is added at the end.
					do_evaluate = false;
				}

				// Every match after the current one in the full list is shifted by this edit. With
				// delta -1, a later match at spos 5 moves to 4, which is right only for matches
				// positioned after the edited text.
				selindex = -1;
				if (selected_indexes == null)
				{
					selindex = spm_count + 1;
				}
				else
				{
					selindex = selected_indexes[spm_count] + 1;
				}
				for (int nextsrm = selindex; nextsrm < srf.SearchResultMatches.Count; nextsrm++)
				{
					SearchResultMatch nsrm = (SearchResultMatch)srf.SearchResultMatches[nextsrm];
					nsrm.spos += delta_replaced;
					nsrm.epos += delta_replaced;
				}
				// Summed for the group-based actions, whose group indexes are never shifted.
				total_delta_replaced += delta_replaced;
			}

			// The new name stays in the item's current directory.
			String newPath = Path.Combine(Path.GetDirectoryName(tmp_FilePath), FileName);
			// The comparison ignores case, so a change that only alters case is not performed;
			// timestamps and result lists are left alone and 0 is returned.
			if (tmp_FilePath.ToLower() == newPath.ToLower())
			{
				return 0;
			}
			if (IsAFile)
			{
				File.Move(tmp_FilePath, newPath);
			}
			else
			{
				// Directory
				Directory.Move(tmp_FilePath, newPath);

				// Add new directory to list of changed directory
				RenamedDirectory dir_rename = new RenamedDirectory();
				// The original path is stored so that lookups by stored, unresolved paths in
				// GetChangedFilepath can find this entry.
				dir_rename.InitialDirectory = srf.FilePath;
				dir_rename.NewDirectory = newPath;
				ChangedDirectories.Add(dir_rename);
				// Sorting orders entries by InitialDirectory through CompareTo. Each NewDirectory
				// except the last in the sorted list is then rebuilt through GetChangedFilepath,
				// so it reflects renames of its parent directories.
				ChangedDirectories.Sort();   // very important to sort !
				// Change all 'NewDirectories' that contains the changed directory
				for (int i = 0; i < ChangedDirectories.Count - 1; i++)
				{
					ChangedDirectories[i].NewDirectory = GetChangedFilepath(ChangedDirectories[i].InitialDirectory);
				}
			}


			// Only reached after a real move, so newPath exists.
			if (isKeepTimestampChecked)
			{
				if (IsAFile)
				{
					//FIle
					FileInfo f = new FileInfo(newPath);
					f.LastWriteTime = OriginalDateTime;
				}
				else
				{
					//Directory
					DirectoryInfo d = new DirectoryInfo(newPath);
					d.LastWriteTime = OriginalDateTime;
				}
			}

			// Cancelling here returns -1 even though the move has already been done.
			if (frmMain.Instance != null && frmMain.Instance.CancelledSearch)
			{
				return -1;
			}

			// The indexes are copied into an array so the loop works on a fixed snapshot while
			// items are removed. Each removal shifts later items down by one, so the running count
			// is subtracted: selected 2 and 5 remove 2, then 5-1=4.
			if (selected_indexes != null)
			{
				Int32[] deleted_selected_indexes = new Int32[selected_indexes.Count];
				selected_indexes.CopyTo(deleted_selected_indexes, 0);

				Int32 delta_deleted_selected_indexes = 0;
				for (Int32 i = 0; i <= deleted_selected_indexes.GetUpperBound(0); i++)
				{
					if (frmMain.Instance != null && frmMain.Instance.CancelledSearch)
					{
						return -1;
					}
					int index_to_delete = deleted_selected_indexes[i] - delta_deleted_selected_indexes;
					if (frmMain.Instance.lst0ResultDetails.Items.Count > index_to_delete)
					{
						frmMain.Instance.lst0ResultDetails.Items.RemoveAt(index_to_delete);
					}

					if (frmMain.Instance.lst1ResultsContext.Items.Count > index_to_delete)
					{
						frmMain.Instance.lst1ResultsContext.Items.RemoveAt(index_to_delete);
					}
					srf.SearchResultMatches.RemoveAt(index_to_delete);
					delta_deleted_selected_indexes++;
				}
			}

			// The warning is appended to a shared message and does not stop the method.
			if (!do_evaluate)
			{
				Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("File") + " : " + srf.FilePath + "\n\n" + TranslateHelper.Translate("Warning : The Value of the Original Match has changed in the File. Some Replaces may not have taken place !") + "\n\n";
			}
			// Counts accepted matches, including those accepted through confirm-all or
			// OK-for-file.
			return cnt_confirm;
		}

		/// <summary>
		/// Rebuilds a path from its leaf upward, swapping each component whose full path exactly
		/// equals an InitialDirectory (case-sensitive) for the leaf of its NewDirectory. With
		/// C:\a\b → C:\a\x recorded, C:\a\b\f.txt gives "a\x\f.txt\", then the root and the
		/// trailing separator are handled below, giving C:\a\x\f.txt.
		/// </summary>
		private static string GetChangedFilepath(string filepath)
		{
			string newFilepath = "";
			string leafName = filepath;
			string currentpath = filepath;
			while (true)
			{
				leafName = Path.GetFileName(currentpath);
				// At the root GetFileName returns empty, which ends the walk.
				if (String.IsNullOrEmpty(leafName)) break;

				int changedDirIndex = -1;
				for (int i = 0; i < ChangedDirectories.Count; i++)
				{
					if (ChangedDirectories[i].InitialDirectory == currentpath)
					{
						changedDirIndex = i;
						break;
					}
				}
				if (changedDirIndex >= 0)
				{
					newFilepath = Path.GetFileName(ChangedDirectories[changedDirIndex].NewDirectory) + Path.DirectorySeparatorChar + newFilepath;
				}
				else
				{
					newFilepath = Path.GetFileName(currentpath) + Path.DirectorySeparatorChar + newFilepath;
				}
				currentpath = Path.GetDirectoryName(currentpath);
			}
			// Each component was added with a trailing separator, so the last one is removed after
			// the root is prefixed.
			newFilepath = Path.GetPathRoot(filepath) + newFilepath;
			if (newFilepath.EndsWith(Path.DirectorySeparatorChar.ToString())) newFilepath = newFilepath.Substring(0, newFilepath.Length - 1);
			return newFilepath;
		}
	}

	/// <summary>
	/// Pairs a directory's original path with its path after renaming.
	/// </summary>
	public class RenamedDirectory : IComparable
	{
		public String InitialDirectory = "";
		public String NewDirectory = "";

		#region IComparable Members

		public Int32 CompareTo(Object obj)
		{
			if (obj == null) return 1;
			// Compares against obj.ToString(), which for a RenamedDirectory is its
			// InitialDirectory, so sorting orders entries by original path. A null argument sorts
			// before this entry.
			return String.Compare(InitialDirectory, obj.ToString());
		}


		#endregion
		#region String Conversion

		/// <summary>
		/// Returns InitialDirectory, which CompareTo relies on when comparing two entries.
		/// </summary>
		public override string ToString()
		{
			return InitialDirectory;
		}
		#endregion
	}
}
