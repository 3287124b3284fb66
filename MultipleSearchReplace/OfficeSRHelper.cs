/*
 * Performs search-and-replace edits on PowerPoint and Excel files by driving the Office
 * applications through late-bound reflection calls. Each replace method opens the file in the
 * application held by clsModule and walks the chosen matches in order. For each one it checks that
 * the file text still equals the stored match, applies the edit chosen by ReplaceAction, and
 * shifts later matches in the same shape or cell by the change in length. It then optionally
 * writes a backup, saves, restores the last write time, removes the handled matches from frmMain's
 * result lists and reports altered text through Module.ErrorMsg. Matches must be grouped by slide
 * and shape, or by worksheet and cell, because the position update stops at the first match from
 * another place.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	/// <summary>
	/// This class provides all the helper functions for PowerPoint and Excel files
	/// </summary>
	internal class OfficeSRHelper
	{
		/// <summary>
		/// This returns the index of the current Worksheet pp context from the spos
		/// </summary>
		/// <param name="alspos"></param>
		/// <param name="spos"></param>
		/// <returns></returns>
		public static int GetPPContextIdFromSpos(IntArrayList alspos, int spos)
		{
			// A result of -1 means spos lies before the first entry, or the list is empty.
			int id = -1;
			// The entries are taken to be ascending start positions. With alspos = [0, 10, 25],
			// spos 12 passes 0 and 10 and stops at 25, so the result is 1. A spos of 30 gives 2.
			for (int i = 0; i < alspos.Count; i++)
			{
				if (spos >= alspos[i]) id = i;
				else break;
			}
			return id;
		}
		/// <summary>
		/// This does replace for PowerPoint files
		/// </summary>
		/// <param name="srf"></param>
		/// <param name="replace_text"></param>
		/// <param name="selected_indexes"></param>
		/// <param name="ReplaceAction"></param>
		/// <param name="KeepTimestamp"></param>
		/// <returns></returns>
		public static int ForPowerPointReplaceForSearchResultFile(SearchResultFile srf, string replace_text, System.Windows.Forms.ListBox.SelectedIndexCollection selected_indexes, int ReplaceAction, bool KeepTimestamp)
		{
			// PowerPoint paragraphs in a text range end with a lone \r, so CRLF and LF in the
			// replacement are turned into \r. Lengths then match what PowerPoint stores.
			replace_text = replace_text.Replace("\r\n", "\r").Replace("\n", "\r");
			// This is kept unchanged because replace_text is rebuilt from it for every match, with
			// that match's groups and captures filled in.
			string old_replace_text = replace_text;
			// Set when a stored match no longer equals the text in the file. After saving, this
			// adds a warning to Module.ErrorMsg.
			bool original_text_changed = false;

			object PPPresentations = null;
			object PPPresentation = null;

			object PPSlide = null;
			object PPShape = null;
			object PPTextFrame = null;

			object PPContextValue = null;

			object PPTextRange = null;
			object PPText = null;
			object PPACharacters = null;

			object PPNotesPage = null;

			// This saves the caller's culture so the finally block can restore it.
			CultureInfo callerCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				// Every call to the Office objects below runs while en-US is the thread culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				int count = 0;

				// This value is only read when the timestamp is kept, and it is then overwritten
				// with the file's real last write time.
				DateTime oldLastWriteTime = DateTime.Now;
				bool KeepTimeStamp = KeepTimestamp;
				if (KeepTimeStamp) // let's preserve last write timestamp of the file
				{
					System.IO.FileInfo fi = new System.IO.FileInfo(srf.FilePath);
					oldLastWriteTime = fi.LastWriteTime;
				}

				Encoding enc = SettingsHelper.GetSearchDefaultEncoding();
				bool enc_autoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

				try
				{
					// Presentations.Open takes the path followed by three flags, all passed as 0
					// here. The pauses of 100 ms separate the steps of getting and opening the
					// presentation.
					clsModule.CreatePowerPointApplication();
					PPPresentations = clsModule.PPApp.GetType().InvokeMember("Presentations", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, clsModule.PPApp, null);
					System.Threading.Thread.Sleep(100);
					PPPresentation = PPPresentations.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPPresentations, new object[] { srf.FilePath, 0, 0, 0 });
					// WithWindow:=False
					System.Threading.Thread.Sleep(100);

				}
				catch (Exception eqq)
				{
					// A failure to start PowerPoint or open the file is rethrown, and the finally
					// block still runs.
					throw (eqq);
				}
				// TotalAdjustement is the length change made by the current match only. LastSpos
				// adds up these changes for earlier matches in the same shape, so group positions
				// taken from the search can be moved to where that text now is.
				int TotalAdjustement = 0;
				int LastSpos = 0;
				int loops = -1;
				// A null selection means every match of the file is replaced, in list order.
				// Otherwise only the selected rows are replaced.
				if (selected_indexes == null)
				{
					loops = srf.SearchResultMatches.Count;
				}
				else
				{
					loops = selected_indexes.Count;
				}
				int index = -1;
				int last_ShapeSpos = -1;


				for (int row = 0; row < loops; row++)
				{
					// Reset for each match, so the position update further down only applies this
					// match's own change.
					TotalAdjustement = 0;
					if (selected_indexes == null)
					{
						index = row;
					}
					else
					{
						index = selected_indexes[row];
					}
					SearchResultMatch srm = (SearchResultMatch)srf.SearchResultMatches[index];
					// This is to keep track of the ShapePos (to see if we should increment / re-set the LastSpos (offset system)
					// if we are still on the same PPContext then we add to the LastSpos the position adjustment
					if (last_ShapeSpos != srm.SearchResultPowerPointContext.ShapeSpos)
					{
						LastSpos = 0;
					}
					last_ShapeSpos = srm.SearchResultPowerPointContext.ShapeSpos;

					
					// Each match gets its own replacement text, built from the unchanged template
					// and the match's groups.
					replace_text = ReplaceHelper.ReplaceGroupsAndCaptures(old_replace_text, srm);
					if (frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs)
						ReplaceAction = ReplaceHelper.ReplaceGroupsReplaceAction(srm);
					// With a replace list, values are handed out in turn and wrap around. With
					// three values the matches get values 0, 1, 2, 0 and so on. The shared index
					// lives on frmMain, so it carries on across files.
					if (frmMain.Instance != null && frmMain.Instance.ReplaceListValues != null)
					{
						replace_text = frmMain.Instance.ReplaceListValues[frmMain.Instance.ReplaceListIndex];
						frmMain.Instance.ReplaceListIndex++;
						if (frmMain.Instance.ReplaceListIndex >=  frmMain.Instance.ReplaceListValues.Length)
						{
							frmMain.Instance.ReplaceListIndex = 0;
						}
					}
					// This is indexed by the slide number stored in the match, so it gives a
					// single slide, not the collection.
					PPSlide = PPPresentation.GetType().InvokeMember("Slides", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPPresentation, new object[] { srm.SearchResultPowerPointContext.Slide });
					// Notes text lives in the shapes of the slide's notes page, so the shape index
					// is looked up there instead of on the slide.
					if (srm.SearchResultPowerPointContext.IsNotesPage)
					{
						PPNotesPage = PPSlide.GetType().InvokeMember("NotesPage", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPSlide, null);
						PPShape = PPNotesPage.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPNotesPage, new object[] { srm.SearchResultPowerPointContext.Shape });
						PPTextFrame = PPShape.GetType().InvokeMember("TextFrame", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPShape, null);
					}
					else
					{
						PPShape = PPSlide.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPSlide, new object[] { srm.SearchResultPowerPointContext.Shape });
						PPTextFrame = PPShape.GetType().InvokeMember("TextFrame", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPShape, null);

					}

					// Any failure while reading the text range or its text is swallowed. The
					// references are cleared first, so a failure leaves them null and the match is
					// skipped.
					try
					{
						PPTextRange = null;
						PPText = null;
						PPTextRange = PPTextFrame.GetType().InvokeMember("TextRange", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextFrame, null);
						PPText = PPTextRange.GetType().InvokeMember("Text", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, null);
					}
					catch { }



					if (PPTextRange == null || PPText == null)
					{
						// this object does not have TextFrame e.g. some types of Shapes do not have TextFrame!
						continue;
					}

					// Characters is 1-based. The match is read back at its stored position with
					// its own length, and is compared to what the search found.
					PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange, srm.value.Length });

					PPContextValue = PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPACharacters, null);

					// Only an unchanged match is edited. A mismatch sets original_text_changed and
					// moves on to the next match.
					if (PPContextValue.ToString() == srm.value)
					{
						if (NearHelper.NearMatch()) // this odd if is to enable the user to set and reset the near matching controls whenever they want
						{ 
							// This break ends the loop over all remaining matches. The
							// presentation is still saved with the edits made so far.
							break; 
						} 
						else 
						{ 
							NearHelper.NearLine++; 
						} 


						// For example, replacing "cat" with "tiger" adds 2 to TotalAdjustement,
						// and the later matches in the shape move right by 2.
						if (ReplaceAction == SearchRelated.ReplaceReplace || ReplaceAction == SearchRelated.ReplaceGroups)
						{
							//' replace
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange, srm.value.Length });
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { replace_text });
							TotalAdjustement += replace_text.Length - srm.value.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceBetweenValues)
						{
							// This holds the length change from replacing the fdbefore group. The
							// fdafter group lies after it, so its start must be moved by the same
							// amount.
							int rp_between_bef = 0;
							if (frmMain.Instance.ReplaceBetweenControl.chkTextBefore.Checked)
							{
								for (int i = 0; i < srm.GroupNames.Length; i++)
								{
									if (srm.GroupNames[i] == "fdbefore")
									{
										// Group indexes count over the whole searched text.
										// Subtracting ShapeSpos makes them relative to the shape,
										// and adding 1 suits 1-based Characters. With ShapeSpos
										// 100, group Index 105 and LastSpos 0, this reads
										// Characters(6, length).
										PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.Groups[i].Index + LastSpos - srm.SearchResultPowerPointContext.ShapeSpos + 1, srm.Groups[i].Value.Length });
										PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text });
										TotalAdjustement += frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[i].Value.Length;
										rp_between_bef = frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[i].Value.Length;
										break;
									}
								}
							}
							if (frmMain.Instance.ReplaceBetweenControl.chkTextAfter.Checked)
							{
								for (int i = 0; i < srm.GroupNames.Length; i++)
								{
									if (srm.GroupNames[i] == "fdafter")
									{
										// rp_between_bef is added because the fdbefore edit just
										// above moved this group. Replacing "<<" with "[[[" moves
										// fdafter right by 1.
										PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.Groups[i].Index + LastSpos + rp_between_bef - srm.SearchResultPowerPointContext.ShapeSpos + 1, srm.Groups[i].Value.Length });
										PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text });
										TotalAdjustement += frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text.Length - srm.Groups[i].Value.Length;

										break;
									}
								}
							}


						}
						else if (ReplaceAction == SearchRelated.ReplaceMatchGroup)
						{
							for (int i = 0; i < srm.GroupNames.Length; i++)
							{
								// Only the first group whose name equals the name typed in the
								// match-group control is replaced.
								if (srm.GroupNames[i] == frmMain.Instance.ReplaceMatchGroup.txtMatchGroupName.Text)
								{
									PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.Groups[i].Index + LastSpos - srm.SearchResultPowerPointContext.ShapeSpos + 1, srm.Groups[i].Value.Length });
									PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text });
									TotalAdjustement += frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text.Length - srm.Groups[i].Value.Length;
									break;
								}
							}

						}
						else if (ReplaceAction == SearchRelated.ReplaceBefore)
						{
							//' insert before
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange, 0 });
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { replace_text });
							TotalAdjustement += replace_text.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceAfter)
						{
							//' insert after
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange + srm.value.Length, 0 });
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { replace_text });
							TotalAdjustement += replace_text.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceClear)
						{
							//' clear
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange, srm.value.Length });
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { "" });
							TotalAdjustement -= srm.value.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceClearWithBlankChar)
						{
							//' clear
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { srm.PPCharPosInTextRange, srm.value.Length });
							// The match is overwritten with a blank string of the same length, so
							// no adjustment is recorded.
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { MiscHelper.GetClearString(srm.value.Length) });
						}
						else if (ReplaceAction == SearchRelated.ReplaceDelete)
						{
							//' delete line
							int line_s = 0;
							// PPText was read before this match's edits. Positions are moved by
							// this match's adjustment to look for the line boundaries around the
							// match. Paragraphs in a text range end with a lone \r. line_s and
							// line_e are 0-based; the line starts just after the \r before it, so
							// the earlier line keeps its own line break.
							if (srm.PPCharPosInTextRange + TotalAdjustement >= 0)
							{
								// The search runs backward from the 0-based match start. In
								// "ab\rcd\ref", a match on "d" at 1-based position 5 finds the \r
								// at index 2, so the line starts at 3. With no \r before it, -1 +
								// 1 gives 0.
								line_s = PPText.ToString().LastIndexOf("\r", srm.PPCharPosInTextRange + TotalAdjustement - 1) + "\r".Length;
							}
							int line_e = PPText.ToString().Length;
							if (srm.PPCharPosInTextRange + TotalAdjustement >= 0)
							{
								// In the same example the next \r is at index 5, so after the step
								// below line_e becomes 6.
								line_e = PPText.ToString().IndexOf("\r", srm.PPCharPosInTextRange + TotalAdjustement);
							}
							else
							{
								line_e = PPText.ToString().IndexOf("\r", 0);
							}
							// With no break before the match, the line starts at the beginning of
							// the text. With no break after it, the line runs to the end.
							// Otherwise the trailing \r is part of what gets deleted.
							if (line_s < 0) line_s = 0;
							if (line_e < 0) line_e = PPText.ToString().Length; else line_e += "\r".Length;

							// Characters counts from 1.
							PPACharacters = PPTextRange.GetType().InvokeMember("Characters", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, PPTextRange, new object[] { line_s + 1, line_e - line_s });

							// In the example this clears Characters(4, 3), which is "cd\r".
							// TotalAdjustement then drops by 3.
							PPACharacters.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, PPACharacters, new object[] { "" });
							TotalAdjustement -= line_e - line_s;

							// Later selected matches in the same slide and shape that end within
							// the deleted line are skipped by moving row forward. The first one
							// past the line stops the skipping. PPCharPosInTextRange counts from 1,
							// line_e from 0.
							for (int i = row + 1; i < loops; i++)
							{
								if (selected_indexes == null)
								{
									index = i;
								}
								else
								{
									index = selected_indexes[i];
								}
								SearchResultMatch srm2 = (SearchResultMatch)srf.SearchResultMatches[index];
								if (srm2.SearchResultPowerPointContext.Shape == srm.SearchResultPowerPointContext.Shape && srm2.SearchResultPowerPointContext.Slide == srm.SearchResultPowerPointContext.Slide)
								{
									// A skipped match counts as handled here. Its position is
									// still shifted below, and it is removed from the lists like
									// the others.
									if (srm2.PPCharPosInTextRange - 1 + srm2.value.Length <= line_e)
									{
										// he deleted it, let's move along
										row++;
									}
									else
									{
										break;
									}
								}

							}
						}
						// count is only raised for matches that passed the text comparison.
						count++;
						// now also adjust the spos and epos of the ordinary search result matches
						index = -1;
						// The scan starts just after this match in the full match list, including
						// matches that were not selected, so unselected matches stay in step with
						// the file.
						if (selected_indexes == null)
						{
							index = row + 1;
						}
						else
						{
							index = selected_indexes[row] + 1;
						}
						for (int i = index; i < srf.SearchResultMatches.Count; i++)
						{
							SearchResultMatch srm2 = (SearchResultMatch)srf.SearchResultMatches[i];
							if (srm2.SearchResultPowerPointContext.Slide == srm.SearchResultPowerPointContext.Slide && srm2.SearchResultPowerPointContext.Shape == srm.SearchResultPowerPointContext.Shape)
							{
								// Only matches at or after this one in the same shape are moved.
								// Matches earlier in the shape keep their positions.
								if (srm2.PPCharPosInTextRange >= srm.PPCharPosInTextRange)
								{
									srm2.PPCharPosInTextRange = srm2.PPCharPosInTextRange + TotalAdjustement;
								}
							}
							else
							{
								// The scan stops at the first match from another slide or shape.
								break;
							}
						}

					}
					else
					{
						original_text_changed = true;
						continue;

					}
					// LastSpos is only advanced for an edited match. It is reset when the next
					// match is in another shape.
					LastSpos += TotalAdjustement;
				}





				// The file on disk still holds the old content, because the edits exist only in
				// the open presentation until Save. The copy overwrites any earlier backup and
				// gets the original timestamp.
				if (SettingsHelper.KeepBackupFiles)
				{
					string backupfile = srf.FilePath + SettingsHelper.BackupFilesExtension;
					System.IO.File.Copy(srf.FilePath, backupfile, true);
					if (KeepTimeStamp) // preserve original timestamp
					{
						System.IO.FileInfo fi2 = new System.IO.FileInfo(srf.FilePath + SettingsHelper.BackupFilesExtension);
						fi2.LastWriteTime = oldLastWriteTime;
					}


					SearchProject.Instance.LastBackupFiles.Add(srf.FilePath + SettingsHelper.BackupFilesExtension);
				}
				// Save is what writes every edit to the file. After it, the last write time is set
				// back to the value read before opening.
				PPPresentation.GetType().InvokeMember("Save", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null, PPPresentation, null);
				if (KeepTimeStamp) // preserve original timestamp
				{
					System.IO.FileInfo fi2 = new System.IO.FileInfo(srf.FilePath);
					fi2.LastWriteTime = oldLastWriteTime;
				}
				// Matches are only removed from the lists when they were chosen by selection. With
				// a null selection the lists are left as they are.
				if (selected_indexes != null)
				{
					// let's remove the search results that were replaced
					int[] arrindexes = new int[selected_indexes.Count];
					// The selected indexes are copied first, because removing list items changes
					// the ListBox's live selected-index collection.
					selected_indexes.CopyTo(arrindexes, 0);
					if (selected_indexes == null)
					{
						frmMain.Instance.lst0ResultDetails.Items.Clear();
						frmMain.Instance.lst1ResultsContext.Items.Clear();
						srf.SearchResultMatches = new ArrayList();
					}
					else
					{
						int adjust = 0;
						// The copied indexes are ascending, and each removal shifts later rows up
						// by one. Selected rows [2, 5, 7] therefore remove at 2, 4 and 5, in the
						// details list, the context list and the match list alike.
						for (int i = 0; i <= arrindexes.GetUpperBound(0); i++)
						{
							int rm_index = arrindexes[i] - adjust;
							if (frmMain.Instance.lst0ResultDetails.Items.Count > rm_index)
							{
								frmMain.Instance.lst0ResultDetails.Items.RemoveAt(rm_index);
							}
							if (frmMain.Instance.lst1ResultsContext.Items.Count > rm_index)
							{
								frmMain.Instance.lst1ResultsContext.Items.RemoveAt(rm_index);
							}
							srf.SearchResultMatches.RemoveAt(rm_index);
							adjust++;
						}
					}
				}

				// The warning is appended to Module.ErrorMsg, so messages from several files add
				// up there for the caller to show.
				if (original_text_changed)
				{
					Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("File") + " : " + srf.FilePath + "\n\n" + TranslateHelper.Translate("Warning : The Value of the Original Match has changed in the File. Some Replaces may not have taken place !") + "\n\n";
				}

				// This is the number of matches edited. It does not count matches skipped because
				// they fell inside a deleted line.
				return count;
			}
			catch (Exception ex)
			{

				throw (ex);
			}
			finally
			{
				// close it!
				try
				{
					// A failed Close is ignored, which includes the case where Open never produced
					// a presentation.
					PPPresentation.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, PPPresentation, null);
				}
				catch { }
				System.Threading.Thread.CurrentThread.CurrentCulture = callerCulture;
				// Clearing every reference to the COM objects lets the forced collection and
				// finalizer wait below release them.
				PPPresentation = null;
				PPPresentations = null;
				PPSlide = null;
				PPShape = null;
				PPTextFrame = null;
				PPContextValue = null;
				PPTextRange = null;
				PPText = null;
				PPACharacters = null;
				PPNotesPage = null;
				// after this, the PowerPoint process will be dead
				GC.Collect();

				GC.WaitForPendingFinalizers();
			}
		}
		/// <summary>
		/// This returns an alpha reference based on a number indicating a column
		/// </summary>
		/// <param name="k"></param>
		/// <returns></returns>
		public static string CellIntToCellAlpha(int k)
		{
			// Column 1 maps to "A" and column 3 to "C", by counting from 'a' and upper-casing the
			// result.
			return ((char)('a' + k - 1)).ToString().ToUpper();

		}
		/// <summary>
		/// This does replace in Excel files
		/// </summary>
		/// <param name="srf"></param>
		/// <param name="replace_text"></param>
		/// <param name="selected_indexes"></param>
		/// <param name="ReplaceAction"></param>
		/// <param name="KeepTimestamp"></param>
		/// <returns></returns>
		public static int ForExcelReplaceForSearchResultFile(SearchResultFile srf, string replace_text, System.Windows.Forms.ListBox.SelectedIndexCollection selected_indexes, int ReplaceAction, bool KeepTimestamp)
		{
			// Line breaks in the replacement are normalised to \r, as in the PowerPoint method.
			replace_text = replace_text.Replace("\r\n", "\r").Replace("\n", "\r");
			string old_replace_text = replace_text;
			bool original_text_changed = false;

			object ExcelWorkbooks = null;
			object ExcelWorkbook = null;

			object ExcelWorksheet = null;

			object ExcelCell = null;
			object ExcelCellValue = null;

			CultureInfo callerCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				int count = 0;

				DateTime oldLastWriteTime = DateTime.Now;
				bool KeepTimeStamp = KeepTimestamp;
				if (KeepTimeStamp) // let's preserve last write timestamp of the file
				{
					System.IO.FileInfo fi = new System.IO.FileInfo(srf.FilePath);
					oldLastWriteTime = fi.LastWriteTime;
				}

				Encoding enc = SettingsHelper.GetSearchDefaultEncoding();
				bool enc_autoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

				try
				{

					clsModule.CreateExcelApplication();
					ExcelWorkbooks = clsModule.ExcelApp.GetType().InvokeMember("Workbooks", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, clsModule.ExcelApp, null);
					System.Threading.Thread.Sleep(100);
					// Workbooks.Open is given just the file path, inside the same pauses and
					// rethrow used for PowerPoint.
					ExcelWorkbook = ExcelWorkbooks.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ExcelWorkbooks, new object[] { srf.FilePath });
					System.Threading.Thread.Sleep(100);

				}
				catch (Exception eqq)
				{
					throw (eqq);
				}
				int TotalAdjustement = 0;
				int LastSpos = 0;
				int loops = -1;
				if (selected_indexes == null)
				{
					loops = srf.SearchResultMatches.Count;
				}
				else
				{
					loops = selected_indexes.Count;
				}
				int index = -1;
				// Worksheet, row and column together identify a cell. LastSpos is kept while
				// consecutive matches stay in the same cell, and is reset when the cell changes.
				int last_col = -1;
				int last_row = -1;
				int last_ws = -1;
				for (int row = 0; row < loops; row++)
				{
					TotalAdjustement = 0;
					if (selected_indexes == null)
					{
						index = row;
					}
					else
					{
						index = selected_indexes[row];
					}
					SearchResultMatch srm = (SearchResultMatch)srf.SearchResultMatches[index];
					// This is to keep track of the cell offset (to see if we should increment / re-set the LastSpos (offset system)
					// if we are still on the same cell then we add to the LastSpos the position adjustment
					if (!(last_col == srm.SearchResultExcelContext.Col && last_row == srm.SearchResultExcelContext.Row && last_ws == srm.SearchResultExcelContext.Worksheet))
					{
						LastSpos = 0;
					}
					last_col = srm.SearchResultExcelContext.Col;
					last_row = srm.SearchResultExcelContext.Row;
					last_ws = srm.SearchResultExcelContext.Worksheet;

					replace_text = ReplaceHelper.ReplaceGroupsAndCaptures(old_replace_text, srm);
					if (frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs)
						ReplaceAction = ReplaceHelper.ReplaceGroupsReplaceAction(srm);
					if (frmMain.Instance != null && frmMain.Instance.ReplaceListValues != null)
					{
						replace_text = frmMain.Instance.ReplaceListValues[frmMain.Instance.ReplaceListIndex];
						frmMain.Instance.ReplaceListIndex++;
						if (frmMain.Instance.ReplaceListIndex >= frmMain.Instance.ReplaceListValues.Length)
						{
							frmMain.Instance.ReplaceListIndex = 0;
						}
					}

					ExcelWorksheet = ExcelWorkbook.GetType().InvokeMember("Worksheets", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ExcelWorkbook, new object[] { srm.SearchResultExcelContext.Worksheet });
					ExcelCell = ExcelWorksheet.GetType().InvokeMember("Cells", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ExcelWorksheet, new object[] { srm.SearchResultExcelContext.Row, srm.SearchResultExcelContext.Col });

					// FormulaR1C1 returns the cell's formula in R1C1 notation, or its constant as
					// text. Matches are positions in that string, and the edited string is written
					// back through the same property.
					ExcelCellValue = ExcelCell.GetType().InvokeMember("FormulaR1C1", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ExcelCell, null);
					string ccv = ExcelCellValue.ToString();
					string value = "";
					try
					{
						// spos and epos are 0-based string positions in the cell text. If they no
						// longer fit that text, Substring throws and the match counts as changed.
						// The continue also skips the position update for later matches.
						value = ccv.Substring(srm.spos, srm.epos - srm.spos);
					}
					catch
					{
						original_text_changed = true;
						continue;
					}
					if (value == srm.value)
					{
						if (NearHelper.NearMatch()) // this odd if is to enable the user to set and reset the near matching controls whenever they want
						{ 
							// As in PowerPoint, this break ends the loop over all remaining
							// matches, and the workbook is still saved.
							break; 
						} 
						else 
						{ 
							NearHelper.NearLine++; 
						} 

						if (ReplaceAction == SearchRelated.ReplaceReplace || ReplaceAction == SearchRelated.ReplaceGroups)
						{
							//' replace
							ccv = ccv.Substring(0, srm.spos) + replace_text + ccv.Substring(srm.epos, ccv.Length - srm.epos);
							TotalAdjustement += replace_text.Length - srm.value.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceBetweenValues)
						{
							int rp_between_bef = 0;
							if (frmMain.Instance.ReplaceBetweenControl.chkTextBefore.Checked)
							{
								for (int rm = 0; rm < srm.GroupNames.Length; rm++)
								{
									if (srm.GroupNames[rm] == "fdbefore")
									{
										// Unlike the PowerPoint path, there is no ShapeSpos and no
										// +1 here: group indexes are used as 0-based offsets in
										// the cell string, moved by LastSpos.
										ccv = ccv.Substring(0, srm.Groups[rm].Index + LastSpos) + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text + ccv.Substring(srm.Groups[rm].Index + srm.Groups[rm].Value.Length + LastSpos);
										TotalAdjustement += frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[rm].Value.Length;
										rp_between_bef = frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - srm.Groups[rm].Value.Length;
										break;
									}
								}
							}
							if (frmMain.Instance.ReplaceBetweenControl.chkTextAfter.Checked)
							{
								for (int rm = 0; rm < srm.GroupNames.Length; rm++)
								{
									if (srm.GroupNames[rm] == "fdafter")
									{
										// The fdafter cut is moved by rp_between_bef, since the
										// fdbefore edit in the same string already changed its
										// position.
										ccv = ccv.Substring(0, srm.Groups[rm].Index + LastSpos + rp_between_bef) + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text + ccv.Substring(srm.Groups[rm].Index + srm.Groups[rm].Value.Length + LastSpos + rp_between_bef);
										TotalAdjustement += frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text.Length - srm.Groups[rm].Value.Length;
										break;
									}
								}
							}


						}
						else if (ReplaceAction == SearchRelated.ReplaceMatchGroup)
						{
							for (int rm = 0; rm < srm.GroupNames.Length; rm++)
							{
								if (srm.GroupNames[rm] == frmMain.Instance.ReplaceMatchGroup.txtMatchGroupName.Text)
								{
									ccv = ccv.Substring(0, srm.Groups[rm].Index + LastSpos) + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text + ccv.Substring(srm.Groups[rm].Index + srm.Groups[rm].Value.Length + LastSpos);
									TotalAdjustement += frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text.Length - srm.Groups[rm].Value.Length;
									break;
								}
							}

						}
						else if (ReplaceAction == SearchRelated.ReplaceBefore)
						{
							//' insert before
							ccv = ccv.Substring(0, srm.spos) + replace_text + srm.value + ccv.Substring(srm.epos, ccv.Length - srm.epos);
							TotalAdjustement += replace_text.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceAfter)
						{
							//' insert after
							ccv = ccv.Substring(0, srm.spos) + srm.value + replace_text + ccv.Substring(srm.epos, ccv.Length - srm.epos);
							TotalAdjustement += replace_text.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceClear)
						{
							//' clear
							ccv = ccv.Substring(0, srm.spos) + ccv.Substring(srm.epos, ccv.Length - srm.epos);
							TotalAdjustement -= srm.value.Length;
						}
						else if (ReplaceAction == SearchRelated.ReplaceClearWithBlankChar)
						{
							//' clear
							ccv = ccv.Substring(0, srm.spos) + MiscHelper.GetClearString(srm.value.Length) + ccv.Substring(srm.epos, ccv.Length - srm.epos);

						}
						else if (ReplaceAction == SearchRelated.ReplaceDelete)
						{
							//' delete line
							ccv = "";

						}



						// The cell is written once per match, so several matches in one cell are
						// written in turn, each on the string left by the one before.
						ExcelCell.GetType().InvokeMember("FormulaR1C1", System.Reflection.BindingFlags.SetProperty, null, ExcelCell, new object[] { ccv });
						count++;
					}
					else
					{
						original_text_changed = true;

					}
					// now also adjust the spos and epos of the ordinary search result matches
					index = -1;
					// Unlike the PowerPoint path, this update also runs after a mismatch. There
					// TotalAdjustement is 0, so nothing moves.
					if (selected_indexes == null)
					{
						index = row + 1;
					}
					else
					{
						index = selected_indexes[row] + 1;
					}
					for (int i = index; i < srf.SearchResultMatches.Count; i++)
					{
						SearchResultMatch srm2 = (SearchResultMatch)srf.SearchResultMatches[i];
						if (srm2.SearchResultExcelContext.Worksheet == srm.SearchResultExcelContext.Worksheet && srm2.SearchResultExcelContext.Row == srm.SearchResultExcelContext.Row && srm2.SearchResultExcelContext.Col == srm.SearchResultExcelContext.Col)
						{
							if (srm2.spos >= srm.spos)
							{
								srm2.spos = srm2.spos + TotalAdjustement;
								// epos is rebuilt from the moved spos and the match length, so the
								// pair still spans exactly the stored value.
								srm2.epos = srm2.spos + srm2.value.Length;
							}
						}
						else
						{
							break;
						}
					}
					LastSpos += TotalAdjustement;
				}





				if (SettingsHelper.KeepBackupFiles)
				{
					string backupfile = srf.FilePath + SettingsHelper.BackupFilesExtension;
					// The workbook is still unsaved here, so the copy keeps the original content
					// and gets the original timestamp.
					System.IO.File.Copy(srf.FilePath, backupfile, true);
					if (KeepTimeStamp) // preserve original timestamp
					{
						System.IO.FileInfo fi2 = new System.IO.FileInfo(srf.FilePath + SettingsHelper.BackupFilesExtension);
						fi2.LastWriteTime = oldLastWriteTime;
					}


					SearchProject.Instance.LastBackupFiles.Add(srf.FilePath + SettingsHelper.BackupFilesExtension);
				}
				// Saving writes the edits to disk. The timestamp is then set back to the one read
				// before opening.
				ExcelWorkbook.GetType().InvokeMember("Save", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null, ExcelWorkbook, null);
				if (KeepTimeStamp) // preserve original timestamp
				{
					System.IO.FileInfo fi2 = new System.IO.FileInfo(srf.FilePath);
					fi2.LastWriteTime = oldLastWriteTime;
				}
				if (selected_indexes != null)
				{
					// let's remove the search results that were replaced
					int[] arrindexes = new int[selected_indexes.Count];
					// The same snapshot and shifting index removal as in the PowerPoint method
					// keeps the result lists and srf's matches in step.
					selected_indexes.CopyTo(arrindexes, 0);
					if (selected_indexes == null)
					{
						frmMain.Instance.lst0ResultDetails.Items.Clear();
						frmMain.Instance.lst1ResultsContext.Items.Clear();
						srf.SearchResultMatches = new ArrayList();
					}
					else
					{
						int adjust = 0;
						for (int i = 0; i <= arrindexes.GetUpperBound(0); i++)
						{
							int rm_index = arrindexes[i] - adjust;
							if (frmMain.Instance.lst0ResultDetails.Items.Count > rm_index)
							{
								frmMain.Instance.lst0ResultDetails.Items.RemoveAt(rm_index);
							}
							if (frmMain.Instance.lst1ResultsContext.Items.Count > rm_index)
							{
								frmMain.Instance.lst1ResultsContext.Items.RemoveAt(rm_index);
							}
							srf.SearchResultMatches.RemoveAt(rm_index);
							adjust++;
						}
					}
				}

				if (original_text_changed)
				{
					Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("File") + " : " + srf.FilePath + "\n\n" + TranslateHelper.Translate("Warning : The Value of the Original Match has changed in the File. Some Replaces may not have taken place !") + "\n\n";
				}

				// This is the number of matches whose cell text was edited and written back.
				return count;
			}
			catch (Exception ex)
			{

				// Unlike the PowerPoint method, the Excel path shows the full exception text
				// before rethrowing it.
				Module.ShowMessage(ex.ToString());
				throw (ex);
			}
			finally
			{
				// close it!
				try
				{
					// A failed Close is ignored. The culture is restored and the COM references
					// are dropped as in the PowerPoint method.
					ExcelWorkbook.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, ExcelWorkbook, null);
				}
				catch { }
				System.Threading.Thread.CurrentThread.CurrentCulture = callerCulture;
				ExcelWorkbook = null;
				ExcelWorkbooks = null;
				ExcelWorksheet = null;
				ExcelCell = null;
				ExcelCellValue = null;
				// after this, the Office process will be dead
				GC.Collect();

				GC.WaitForPendingFinalizers();
			}
		}


	}
}
