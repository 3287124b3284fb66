/*
 * Carries out replace operations on the matches that an earlier search stored in SearchResultFile
 * objects. ReplaceAllForFile and ReplaceSelected read the UI state, load the replacement (typed
 * text, a file's content, or a list file split into values), reset the shared confirmation flags
 * and call ReplaceForSearchResultFile for each file. That method sends file-name, Word, PowerPoint
 * and Excel results to their own handlers. For plain text it reads the file, applies each match's
 * action in order behind a confirmation dialog, shifts later matches by the length change, and
 * writes the file back in the encoding it was read with. The Word path does the same through
 * late-bound calls on a document opened from a renamed copy, with per-match text and action from
 * ReplaceGroupsAndCaptures and ReplaceGroupsReplaceAction.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using MultipleSearchReplace.Properties;

namespace MultipleSearchReplace
{
	/// <summary>
	/// Static helpers only. The two public flags below carry the user's confirmation choices from
	/// one file to the next within a single replace run.
	/// </summary>
	class ReplaceHelper
	{
		/// <summary>
		/// Only NONE is used in this code: it is compared with the action list's selected index,
		/// and a value of 0 ends a run before any file is touched.
		/// </summary>
		public enum eReplaceAction { NONE = 0, REPLACE = 1, INSERT_BEFORE = 2, INSERT_AFTER = 3, DELETE = 4, DELETE_LINE = 5, CLEAR = 6 }

		/// <summary>
		/// Set at the start of each run to the opposite of the ShowReplaceConfirmation setting. It
		/// also becomes true on "OK for all" or when the dialog's show-confirmation option is
		/// cleared. While it is true, the text path shows no dialog and accepts every match in
		/// every file.
		/// </summary>
		public static bool CONFIRM_ALL_FOR_ALL_FILES = false;
		/// <summary>
		/// Reset to false at the start of each run and set by "Skip all". While it is true, the
		/// text path stops editing before its next match, in this file and in every later file of
		/// the run, but each file is still written back.
		/// </summary>
		public static bool SKIP_ALL_FOR_ALL_FILES = false;

		#region ForMicrosoftWordReplaceForSearchResultFile
		/// <summary>
		/// Edits a Word document by automation and returns the number of matches edited, or -1 when
		/// the search is cancelled. The file is renamed to a temporary name and opened. Each
		/// match's container text (paragraph, comment, shape text, header or footer) is read to
		/// check the stored value, and the range is set to the match's absolute position. After
		/// that the action is applied, the document is saved under the original name, and the
		/// temporary file is removed or moved back.
		/// </summary>
		public static int ForMicrosoftWordReplaceForSearchResultFile(SearchResultFile srf,string replace_text,ListBox.SelectedIndexCollection selected_indexes,int ReplaceAction,bool KeepTimestamp)
		{
			bool find_pattern_mismatch = false;
			// Word's range text ends lines with "\r", so the replacement is normalised to that
			// mark: "a\r\nb" and "a\nb" both become "a\rb".
			replace_text = replace_text.Replace("\r\n","\r").Replace("\n","\r");
			// replace_text is overwritten for each match, so every match starts again from this
			// template.
			string saved_replace_text = replace_text;
			
			object objDoc = null;
			object objDocPara = null;
			object objDocRange = null;
			object objDocTemp = null;
			object objDocs = null;

			object objHeaderFooter = null;
			
			object objGShapes = null;
			object objShpGroup = null;

			object objShape = null;
			
			string TempFile = "";
			string SrcFile = "";

			// Finds the directory entry whose path equals srf.FilePath ignoring case, so SrcFile
			// keeps the on-disk spelling. SrcFile is the save target and the name the temporary
			// file is moved back to; it stays "" if no entry matches.
			string[] DirFiles = Directory.GetFiles(Path.GetDirectoryName(srf.FilePath),"*.*",SearchOption.TopDirectoryOnly);
			for(int df=0;df<DirFiles.Length;df++)
			{
				if(DirFiles[df].ToLower() == srf.FilePath.ToLower())
				{
					SrcFile = DirFiles[df];
					break;
				}
			}
			
			try
			{
				int replaces_done = 0;
				// With KeepTimestamp the original last-write time is captured before any change,
				// so it can be put back on the saved file and on the backup.
				DateTime TimeStamp = DateTime.Now;
				if(KeepTimestamp)
				{
					FileInfo fif1 = new FileInfo(srf.FilePath);
					TimeStamp = fif1.LastWriteTime;
				}
				string fileContent = "";
				System.Text.Encoding files_encoding = SettingsHelper.GetSearchDefaultEncoding();
				bool files_encoding_autodetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();
				CultureInfo SavedCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

				try
				{
                    clsModule.CreateWordApplication();

					// The temporary name is a new GUID plus the original extension, in the same
					// folder. The original name is therefore free for SaveAs2 later, and the
					// temporary file still holds the unedited content until it is deleted or moved
					// back.
					TempFile = Path.Combine(Path.GetDirectoryName(srf.FilePath),Guid.NewGuid().ToString() + Path.GetExtension(srf.FilePath));
                    File.Move(srf.FilePath,TempFile);

                    object FileName = TempFile;

					objDocs = clsModule.WordApp.GetType().InvokeMember("Documents",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,clsModule.WordApp,null);
					objDoc = objDocs.GetType().InvokeMember("Open",
													System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty,
													null,
													objDocs,
													new object[]{FileName});
					
					System.Threading.Thread.Sleep(100);

					System.Threading.Thread.Sleep(200);
					objDoc.GetType().InvokeMember("Activate",System.Reflection.BindingFlags.InvokeMethod,null,objDoc,null);
					System.Threading.Thread.Sleep(100);
				}
				catch(Exception openException)
				{
					throw openException;
				}
				int replaced_chars_count = 0;
				int replaced_chars_total = 0;
				// With no selection every stored match is visited, and sr is the match index. With
				// a selection, sr walks the selection and selected_indexes[sr] gives the match
				// index.
				int search_results_count_to_iterate = -1;
				if(selected_indexes == null)
				{
					search_results_count_to_iterate = srf.SearchResultMatches.Count;
				}
				else
				{
					search_results_count_to_iterate = selected_indexes.Count;
				}
				// These hold the Word location of the previous match. When any of them differs for
				// the next match, replaced_chars_total is reset, because edits in one container do
				// not move group offsets in another.
				int search_result_index = -1;
				int ParagraphNumber = -1;
				int HeaderNumber = -1;
				int SectionNumber = -1;
				int ShapeNumber = -1;
				int ShapeGroupItemNumber = -1;
				int ShapeGroupItemNumber2 = -1;
				int CommentNumber = -1;
				bool IsFooter = false;
				bool IsHeader = false;
				bool IsNormal = false;
				bool IsShape = false;
				bool IsComment = false;
				for(int sr=0; sr < search_results_count_to_iterate; sr++)
				{
					if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
					{
						return -1;
					}
					if(selected_indexes == null)
					{
						search_result_index = sr;
					}
					else
					{
						search_result_index = selected_indexes[sr];
					}
					SearchResultMatch ma = (SearchResultMatch)srf.SearchResultMatches[search_result_index];
					// A change in any location field starts a new container, so the running drift
					// used by the group-based actions starts again from 0.
					if(ma.SearchResultWordContext.ParagraphNumber != ParagraphNumber || ma.SearchResultWordContext.HeaderNumber != HeaderNumber || ma.SearchResultWordContext.SectionNumber != SectionNumber
						|| ma.SearchResultWordContext.ShapeNumber != ShapeNumber || ma.SearchResultWordContext.ShapeGroupItemNumber != ShapeGroupItemNumber || ma.SearchResultWordContext.ShapeGroupItemNumber2 != ShapeGroupItemNumber2
						|| ma.SearchResultWordContext.CommentNumber != CommentNumber || ma.SearchResultWordContext.IsFooter != IsFooter || ma.SearchResultWordContext.IsHeader != IsHeader || ma.SearchResultWordContext.IsShape != IsShape
						|| ma.SearchResultWordContext.IsComment != IsComment || ma.SearchResultWordContext.IsNormal != IsNormal)
					{
						replaced_chars_total = 0;
					}
					ParagraphNumber = ma.SearchResultWordContext.ParagraphNumber;
					if(ParagraphNumber == 52)
					{
						Console.WriteLine("aaa");
					}
					
					HeaderNumber = ma.SearchResultWordContext.HeaderNumber;
					SectionNumber = ma.SearchResultWordContext.SectionNumber;
					ShapeNumber = ma.SearchResultWordContext.ShapeNumber;
					ShapeGroupItemNumber = ma.SearchResultWordContext.ShapeGroupItemNumber;
					ShapeGroupItemNumber2 = ma.SearchResultWordContext.ShapeGroupItemNumber2;
					CommentNumber = ma.SearchResultWordContext.CommentNumber;
					IsFooter = ma.SearchResultWordContext.IsFooter;
					IsHeader = ma.SearchResultWordContext.IsHeader;
					IsNormal = ma.SearchResultWordContext.IsNormal;
					IsShape = ma.SearchResultWordContext.IsShape;
					IsComment = ma.SearchResultWordContext.IsComment;
					// Placeholders such as ${1} are expanded against this match; in
					// find/replace-pair mode the pair's replace text is returned instead.
					replace_text = ReplaceGroupsAndCaptures(saved_replace_text,ma);
					// In pair mode the action comes from the pairs table row of the group that
					// matched. It overwrites the ReplaceAction parameter, so the value carries on
					// into later matches.
					if(frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs) ReplaceAction = ReplaceGroupsReplaceAction(ma);
					// A replace list hands out its values in turn and wraps at the end. With three
					// values, matches one to four get values 0, 1, 2 and 0. It overrides the text
					// computed above.
					if(frmMain.Instance != null && frmMain.Instance.ReplaceListValues != null)
					{
						replace_text = frmMain.Instance.ReplaceListValues[frmMain.Instance.ReplaceListIndex];
						frmMain.Instance.ReplaceListIndex++;
						if(frmMain.Instance.ReplaceListIndex >= frmMain.Instance.ReplaceListValues.Length)
						{
							frmMain.Instance.ReplaceListIndex = 0;
						}
					}
					// The text of the match's container is read into fileContent, because ma.spos
					// and ma.epos are offsets within that text and not within the whole document.
					if(ma.SearchResultWordContext.IsNormal)
					{
						object objParaRange = null;
						objDocTemp = null;
						objDocPara = null;

						objDocTemp = objDoc.GetType().InvokeMember("Paragraphs",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,null);
						objDocPara = objDoc.GetType().InvokeMember("Paragraphs",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ParagraphNumber});
						objParaRange = objDocPara.GetType().InvokeMember("Range",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocPara,null);
						objDocPara = objParaRange.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objParaRange,null);
						fileContent = objDocPara.ToString();
						
						objDocPara = null;
						objDocTemp = null;
						objParaRange = null;
					}
					else if(ma.SearchResultWordContext.IsComment)
					{
						object objCommentRange = null;
						objDocTemp = null;

						objDocTemp = objDoc.GetType().InvokeMember("Comments",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.CommentNumber});
						objCommentRange = objDocTemp.GetType().InvokeMember("Range",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
						objDocPara = objCommentRange.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objCommentRange,null);
						fileContent = objDocPara.ToString();
						
						objCommentRange = null;
						objDocTemp = null;
					}
					else if(ma.SearchResultWordContext.IsShape)
					{
						objShape = null;
						objShpGroup = null;

						if(ma.SearchResultWordContext.ShapeGroupItemNumber == -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 == -1)
						{
							objShape = null;
							objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
							objShpGroup = null;
							objShpGroup = objShape.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,null);
							// The frame's text is read only when its string form is not empty and
							// HasText is non-zero. Otherwise fileContent keeps the text read for
							// an earlier match.
							if(objShpGroup.ToString() != string.Empty)
							{
								objGShapes = null;
								objGShapes = objShpGroup.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
								if((int)objGShapes != 0)
								{
									object objTextRange = null;
									objTextRange = objShpGroup.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									objDocPara = objTextRange.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objTextRange,null);
									fileContent = objDocPara.ToString();
									objTextRange = null;
								}
								objGShapes = null;
							}
							objShape = null;
							objShpGroup = null;
						}
						else if(ma.SearchResultWordContext.ShapeGroupItemNumber != -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 == -1)
						{
							objShape = null;
							objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
							objGShapes = null;
							objGShapes = objShape.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber});
							objShpGroup = null;
							objShpGroup = objGShapes.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objGShapes,null);
							if(objShpGroup.ToString() != string.Empty)
							{
								objDocTemp = null;
								objDocTemp = objShpGroup.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
								if((int)objDocTemp != 0)
								{
									object objTextRange = null;
									objTextRange = objShpGroup.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									objDocPara = objTextRange.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objTextRange,null);
									fileContent = objDocPara.ToString();
									objTextRange = null;
								}
								objDocTemp = null;
							}
							objShape = null;
							objGShapes = null;
							objDocPara = null;
							objShpGroup = null;
						}
						else if(ma.SearchResultWordContext.ShapeGroupItemNumber != -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 != -1)
						{
							objShape = null;
							objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
							objGShapes = null;
							objGShapes = objShape.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber});
							objShpGroup = null;
							objShpGroup = objGShapes.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objGShapes,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber2});
							objDocTemp = null;
							objDocTemp = objShpGroup.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
							if(objDocTemp.ToString() != string.Empty)
							{
								objDocPara = null;
								objDocPara = objDocTemp.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
								if((int)objDocPara != 0)
								{
									object objTextRange = null;
									objTextRange = objDocTemp.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
									objDocPara = objTextRange.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objTextRange,null);
									fileContent = objDocPara.ToString();
									objTextRange = null;
								}
								objDocPara = null;
							}
							objShape = null;
							objGShapes = null;
							objShpGroup = null;
							objDocPara = null;
							objDocTemp = null;
						}
					}
					else if(ma.SearchResultWordContext.IsHeader || ma.SearchResultWordContext.IsFooter)
					{
						object objSect = objDoc.GetType().InvokeMember("Sections",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.SectionNumber});
						
                        if(ma.SearchResultWordContext.IsHeader)
						{
							objHeaderFooter = objSect.GetType().InvokeMember("Headers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objSect,new object[]{ma.SearchResultWordContext.HeaderNumber});
						}
						else
						{
							objHeaderFooter = objSect.GetType().InvokeMember("Footers",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objSect,new object[]{ma.SearchResultWordContext.HeaderNumber});
						}
						objDocTemp = objHeaderFooter.GetType().InvokeMember("Range",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objHeaderFooter,null);
						
						objDocPara = objHeaderFooter.GetType().InvokeMember("Text",BindingFlags.GetProperty | BindingFlags.InvokeMethod,null,objDocTemp,null);
						fileContent = objDocPara.ToString();

						objSect = null;
						// The section reference is dropped and a collection is forced so that the
						// wrapper for that automation object is finalised at this point.
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
					}
					
					// replaced_chars_count holds only this match's length change; it is added to
					// the running total after the later matches have been shifted.
					replaced_chars_count = 0;
					string keepold = "";
					// Offsets that fall outside the container text make Substring throw. keepold
					// then stays empty and normally fails the comparison below.
					try
					{
						keepold = fileContent.Substring(ma.spos,ma.epos-ma.spos);
					}
					catch{}
					// A match is edited only if its stored value still sits at its stored offsets.
					// Otherwise nothing is changed and the file is flagged for the changed-value
					// warning.
					if(keepold == ma.value)
					{
						// When NearHelper.NearMatch() returns true, the loop ends and no further
						// match in this file is edited. NearLine is incremented for each match
						// that gets past this test.
						if(NearHelper.NearMatch())break; NearHelper.NearLine++;

						int temp_spos = 0;
						int temp_start = 0;
						int temp_end = 0;

						object objRangeStart = null;

						// The container is looked up again to get a range object, whose Start
						// gives the container's absolute position in the document story.
						if(ma.SearchResultWordContext.IsNormal)
						{
							objDocTemp = null;
							objDocPara = null;

							objDocTemp = objDoc.GetType().InvokeMember("Paragraphs",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,null);
							objDocPara = objDoc.GetType().InvokeMember("Paragraphs",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ParagraphNumber});
							objDocRange = objDocPara.GetType().InvokeMember("Range",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocPara,null);
						}
						else if(ma.SearchResultWordContext.IsComment)
						{
							objDocTemp = objDoc.GetType().InvokeMember("Comments",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.CommentNumber});
							objDocRange = objDocTemp.GetType().InvokeMember("Range",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
							
							objDocTemp = null;
						}
						else if(ma.SearchResultWordContext.IsShape)
						{
							if(ma.SearchResultWordContext.ShapeGroupItemNumber == -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 == -1)
							{
								objShape = null;
								objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
								objShpGroup = null;
								objShpGroup = objShape.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,null);
								if(objShpGroup.ToString() != string.Empty)
								{
									objGShapes = null;
									objGShapes = objShpGroup.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									if((int)objGShapes != 0)
									{
										objDocRange = objShpGroup.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									}
									objGShapes = null;
								}
								objShape = null;
								objShpGroup = null;
							}
							else if(ma.SearchResultWordContext.ShapeGroupItemNumber != -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 == -1)
							{
								objShape = null;
								objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
								objGShapes = null;
								objGShapes = objShape.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber});
								objShpGroup = null;
								objShpGroup = objGShapes.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objGShapes,null);
								if(objShpGroup.ToString() != string.Empty)
								{
									objDocTemp = null;
									objDocTemp = objShpGroup.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									if((int)objDocTemp != 0)
									{
										objDocRange = objShpGroup.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
									}
									objDocTemp = null;
								}
								objShape = null;
								objGShapes = null;
								objDocPara = null;
								objShpGroup = null;
							}
							else if(ma.SearchResultWordContext.ShapeGroupItemNumber != -1 && ma.SearchResultWordContext.ShapeGroupItemNumber2 != -1)
							{
								objShape = null;
								objShape = objDoc.GetType().InvokeMember("Shapes",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{ma.SearchResultWordContext.ShapeNumber});
								objGShapes = null;
								objGShapes = objShape.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShape,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber});
								objShpGroup = null;
								objShpGroup = objGShapes.GetType().InvokeMember("GroupItems",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objGShapes,new object[]{ma.SearchResultWordContext.ShapeGroupItemNumber2});
								objDocTemp = null;
								objDocTemp = objShpGroup.GetType().InvokeMember("TextFrame",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objShpGroup,null);
								if(objDocTemp.ToString() != string.Empty)
								{
									objDocPara = null;
									objDocPara = objDocTemp.GetType().InvokeMember("HasText",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
									if((int)objDocPara != 0)
									{
										objDocRange = objDocTemp.GetType().InvokeMember("TextRange",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocTemp,null);
									}
									objDocPara = null;
								}
								objShape = null;
								objGShapes = null;
								objShpGroup = null;
								objDocTemp = null;
								objDocPara = null;
							}
						}
						else
						{
							// For headers and footers the range is set to Start 0 and End 0. The
							// Start read next is then 0, and match offsets are used as positions
							// within that header or footer story.
							objDocRange = objHeaderFooter.GetType().InvokeMember("Range",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objHeaderFooter,null);
							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{0});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{0});
						}
						
						// Container offsets become absolute positions. Example: paragraph Start
						// 1200, ma.spos 5, value "cat" gives temp_start 1205 and temp_end 1208.
						objRangeStart = objDocRange.GetType().InvokeMember("Start",System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.InvokeMethod,null,objDocRange,null);
						temp_spos = (int)objRangeStart + ma.spos;
						temp_start = temp_spos;
						temp_end = temp_spos + ma.value.Length;

						if(ReplaceAction == SearchRelated.ReplaceReplace || ReplaceAction == SearchRelated.ReplaceGroups)
						{
							try
							{
                                objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
                                objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
                                objDocRange.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, objDocRange, new object[] { replace_text });
								// The length change is counted only once Word has taken the text.
								replaced_chars_count = replaced_chars_count + replace_text.Length - ma.value.Length;
							}
							catch
							{
								// A match Word refused is not counted as replaced and is reported
								// with the changed-value warning.
								find_pattern_mismatch = true;
								continue;
							}
						}
						else if(ReplaceAction == SearchRelated.ReplaceBetweenValues)
						{
							int replaced_chars_total2 = 0;
							if(frmMain.Instance.ReplaceBetweenControl.chkTextBefore.Checked)
							{
								for(int x=0;x<ma.GroupNames.Length;x++)
								{
									if(ma.GroupNames[x] == "fdbefore")
									{
										object group_start_obj = ma.Groups[x].Index + replaced_chars_total;
										object group_end_obj = ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total;
										
										int group_start = ma.Groups[x].Index + replaced_chars_total;
										int group_end = ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total;

										try
										{
											group_start = (int)objRangeStart + group_start;
											group_end = (int)objRangeStart + group_end;
											group_start_obj = group_start;
											group_end_obj = group_end;

											objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{group_start_obj});
											objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{group_end_obj});
											objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text});
										}
										catch
										{
										}

										replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - ma.Groups[x].Value.Length;
										replaced_chars_total2 = frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - ma.Groups[x].Value.Length;
										break;
									}
								}
							}
							// The after group also moves by replaced_chars_total2, the length
							// change of the before group just replaced. Example: "<<" replaced by
							// "[" gives -1, so an after group at index 10 is set at 9.
							if(frmMain.Instance.ReplaceBetweenControl.chkTextAfter.Checked)
							{
								for(int x=0;x<ma.GroupNames.Length;x++)
								{
									if(ma.GroupNames[x] == "fdafter")
									{
										object group_start_obj = ma.Groups[x].Index + replaced_chars_total2 + replaced_chars_total;
										object group_end_obj = ma.Groups[x].Index + replaced_chars_total2 + ma.Groups[x].Value.Length + replaced_chars_total;
										
										int group_start = ma.Groups[x].Index + replaced_chars_total2 + replaced_chars_total;
										int group_end = ma.Groups[x].Index + replaced_chars_total2 + ma.Groups[x].Value.Length + replaced_chars_total;

										try
										{
											group_start = (int)objRangeStart + group_start;
											group_end = (int)objRangeStart + group_end;
											group_start_obj = group_start;
											group_end_obj = group_end;

											objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{group_start_obj});
											objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{group_end_obj});
											objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text});
										}
										catch
										{
										}

										replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text.Length - ma.Groups[x].Value.Length;
										break;
									}
								}
							}
						}
						else if(ReplaceAction == SearchRelated.ReplaceMatchGroup)
						{
							for(int x=0;x<ma.GroupNames.Length;x++)
							{
								if(ma.GroupNames[x] == frmMain.Instance.ReplaceMatchGroup.txtMatchGroupName.Text)
								{
									object group_start_obj = ma.Groups[x].Index + replaced_chars_total;
									object group_end_obj = ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total;
									
									int group_start = ma.Groups[x].Index + replaced_chars_total;
									int group_end = ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total;

									try
									{
										group_start = (int)objRangeStart + group_start;
										group_end = (int)objRangeStart + group_end;
										group_start_obj = group_start;
										group_end_obj = group_end;

										objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{group_start_obj});
										objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{group_end_obj});
										objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text});
									}
									catch
									{
									}

									replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text.Length - ma.Groups[x].Value.Length;
									break;
								}
							}
							
						}
						else if(ReplaceAction == SearchRelated.ReplaceBefore)
						{
							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
							objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{replace_text});
							
							replaced_chars_count = replaced_chars_count + replace_text.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceAfter)
						{
							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
							objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{replace_text});

							replaced_chars_count = replaced_chars_count + replace_text.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceClear)
						{
							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
							objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{""});

							replaced_chars_count = replaced_chars_count - ma.value.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceClearWithBlankChar)
						{
							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
							objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{MiscHelper.GetClearString(ma.value.Length)});
						}
						else if(ReplaceAction == SearchRelated.ReplaceDelete)
						{
							int old_start = 0;

							if(!(ma.spos+replaced_chars_count < 0))
							{
								old_start = fileContent.LastIndexOf("\r",ma.spos);
							}

							int old_end = fileContent.Length;
							if(!(ma.spos < 0))
							{
								old_end = fileContent.IndexOf("\r",ma.spos);
							}
							else
							{
								old_end = fileContent.IndexOf("\r",0);
							}
							if(old_start < 0)
							{
								old_start = 0;
							}
							if(old_end < 0)
							{
								old_end = fileContent.Length;
							}
							else
							{
								// old_end is moved past the "\r"; the deletion below ends one
								// before it, so the line's own mark stays.
								old_end++;
							}

							int l_old_start;
							int l_old_end;

							// In the example above the range runs from Start+2 to Start+5 and
							// removes "\rcd", so the count drops by 3.
							l_old_start = (int)objRangeStart + old_start;
							// The deletion runs from old_start for old_end - old_start - 1
							// characters, up to the line's own mark. A later line goes with the
							// mark before it; the first line is emptied and keeps its mark.
							l_old_end = (int)objRangeStart + old_end - 1;
							temp_start = l_old_start;
							temp_end = l_old_end;

							objDocRange.GetType().InvokeMember("Start",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_start});
							objDocRange.GetType().InvokeMember("End",BindingFlags.SetProperty,null,objDocRange,new object[]{temp_end});
							objDocRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,objDocRange,new object[]{""});
							replaced_chars_count = replaced_chars_count - (old_end - old_start - 1);

							// Later selected matches in the same paragraph, or the same header or
							// footer, that end at or before old_end lay in the deleted text. They
							// are skipped by advancing sr. A normal match in another paragraph
							// does not stop the scan, but one in a different header or footer
							// does.
							for(int rm=sr+1;rm < search_results_count_to_iterate;rm++)
							{
								if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
								{
									return -1;
								}
								if(selected_indexes == null)
								{
									search_result_index = rm;
								}
								else
								{
									search_result_index = selected_indexes[rm];
								}
								SearchResultMatch ma2 = (SearchResultMatch)srf.SearchResultMatches[search_result_index];
								
								if(ma2.SearchResultWordContext.IsNormal)
								{
									if(ma2.SearchResultWordContext.IsNormal == ma.SearchResultWordContext.IsNormal && ma2.SearchResultWordContext.ParagraphNumber == ma.SearchResultWordContext.ParagraphNumber)
									{
										if(ma2.epos <= old_end)
										{
											sr++;
										}
										else
										{
											break;
										}
									}
								}
								else if(ma2.SearchResultWordContext.IsHeader || ma2.SearchResultWordContext.IsFooter)
								{
									if(ma2.SearchResultWordContext.IsHeader == ma.SearchResultWordContext.IsHeader && ma2.SearchResultWordContext.HeaderNumber == ma.SearchResultWordContext.HeaderNumber && ma2.SearchResultWordContext.SectionNumber == ma.SearchResultWordContext.SectionNumber)
									{
										if(ma2.epos <= old_end)
										{
											sr++;
										}
										else
										{
											break;
										}
									}
									else
									{
										break;
									}
								}
							}
						}

						// Counts every match that passed the value check, whatever its action; a
						// replace that Word refused has already continued past this line.
						replaces_done++;
					}
					else
					{
						find_pattern_mismatch = true;
					}
					// The shift covers every stored match after the current one, selected or not.
					// For the next match with no selection that is sr+1; with a selection it is
					// the selected index plus 1.
					search_result_index = -1;
					if(selected_indexes == null)
					{
						search_result_index = sr+1;
					}
					else
					{
						search_result_index = selected_indexes[sr]+1;
					}
					// Only matches in the same container as the edited one are moved. Example:
					// "cat" replaced by "tiger" gives +2, so a later match in the same paragraph
					// at 10 to 13 becomes 12 to 15.
					for(int sr1=search_result_index;sr1 < srf.SearchResultMatches.Count;sr1++)
					{
						if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
						{
							return -1;
						}
						SearchResultMatch ma1 = (SearchResultMatch)srf.SearchResultMatches[sr1];
						if(ma.SearchResultWordContext.IsNormal && ma1.SearchResultWordContext.IsNormal)
						{
							if(ma1.SearchResultWordContext.IsNormal == ma.SearchResultWordContext.IsNormal && ma1.SearchResultWordContext.ParagraphNumber == ma.SearchResultWordContext.ParagraphNumber)
							{
								ma1.spos = ma1.spos + replaced_chars_count;
								ma1.epos = ma1.epos + replaced_chars_count;
							}
						}
						else if(ma.SearchResultWordContext.IsHeader || ma.SearchResultWordContext.IsFooter)
						{
							// Only the same header or footer (kind, section and number) is shifted.
							if(ma1.SearchResultWordContext.IsHeader == ma.SearchResultWordContext.IsHeader && ma1.SearchResultWordContext.SectionNumber == ma.SearchResultWordContext.SectionNumber && ma1.SearchResultWordContext.HeaderNumber == ma.SearchResultWordContext.HeaderNumber
								&& ma1.SearchResultWordContext.IsFooter == ma.SearchResultWordContext.IsFooter)
							{
								ma1.spos = ma1.spos + replaced_chars_count;
								ma1.epos = ma1.epos + replaced_chars_count;
							}
						}
						else if(ma.SearchResultWordContext.IsComment || ma.SearchResultWordContext.IsShape)
						{
							// Only the same comment or the same shape (and group items) is shifted.
							if(ma1.SearchResultWordContext.IsComment == ma.SearchResultWordContext.IsComment && ma1.SearchResultWordContext.CommentNumber == ma.SearchResultWordContext.CommentNumber
								&& ma1.SearchResultWordContext.IsShape == ma.SearchResultWordContext.IsShape && ma1.SearchResultWordContext.ShapeNumber == ma.SearchResultWordContext.ShapeNumber
								&& ma1.SearchResultWordContext.ShapeGroupItemNumber == ma.SearchResultWordContext.ShapeGroupItemNumber && ma1.SearchResultWordContext.ShapeGroupItemNumber2 == ma.SearchResultWordContext.ShapeGroupItemNumber2)
							{
								ma1.spos = ma1.spos + replaced_chars_count;
								ma1.epos = ma1.epos + replaced_chars_count;
							}
						}
					}
					// The running drift for the current container is used by the group-based
					// actions of later matches and is cleared when the container changes.
					replaced_chars_total = replaced_chars_total + replaced_chars_count;
				}
                if (frmMain.Instance != null && frmMain.Instance.CancelledSearch)
                {
                    return -1;
                }
				// The backup is copied from the temporary file, which Word has not yet saved to,
				// so it holds the content from before the edits.
				if(SettingsHelper.KeepBackupFiles)
				{
					File.Copy(TempFile,srf.FilePath + SettingsHelper.BackupFilesExtension,true);
					
					if(KeepTimestamp)
					{
						FileInfo fif1 = new FileInfo(srf.FilePath + SettingsHelper.BackupFilesExtension);
						fif1.LastWriteTime = TimeStamp;
					}
					SearchProject.Instance.LastBackupFiles.Add(srf.FilePath + SettingsHelper.BackupFilesExtension);
				}
				
				// A path ending in .pdf is saved with the format argument 17; other files pass
				// only the target name to SaveAs2.
				if (srf.FilePath.ToLower().EndsWith(".pdf"))
				{
					object fileFormat = 17;

					objDoc.GetType().InvokeMember("SaveAs2",System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{SrcFile,fileFormat});
				}
				else
				{
					objDoc.GetType().InvokeMember("SaveAs2",System.Reflection.BindingFlags.InvokeMethod,null,objDoc,new object[]{SrcFile});
				}
				// The document is closed without saving again, since SaveAs2 has already written
				// it; errors from closing are ignored.
				try
				{
					objDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,objDoc,new object[]{false});
				}
				catch{}
				System.Threading.Thread.Sleep(300);

				// If the save produced SrcFile, the temporary file's attributes are reset to
				// Normal and it is deleted. Otherwise it is moved back, so the unedited file
				// returns under its name.
				if(File.Exists(SrcFile))
				{
					FileInfo fiTemp = new FileInfo(TempFile);
					fiTemp.Attributes = FileAttributes.Normal;
					fiTemp.Delete();
				}
				else
				{
					File.Move(TempFile,SrcFile);
				}
				// Puts the captured last-write time back on the saved file.
				if(KeepTimestamp)
				{
					FileInfo fif1 = new FileInfo(srf.FilePath);
					fif1.LastWriteTime = TimeStamp;
				}
				// Removes the replaced matches from both result lists and from srf. offset counts
				// the entries already removed, so with selected 2 and 5 the second removal is at
				// index 4. This relies on the stored indexes being in ascending order.
				if(selected_indexes != null)
				{
					int[] indexes = new int[selected_indexes.Count];
					selected_indexes.CopyTo(indexes,0);
					if(selected_indexes == null)
					{
						frmMain.Instance.lst0ResultDetails.Items.Clear();
						frmMain.Instance.lst1ResultsContext.Items.Clear();
						srf.SearchResultMatches = new ArrayList();
					}
					else
					{
						int offset = 0;
						for(int i=0;i<=indexes.GetUpperBound(0);i++)
						{
							if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
							{
								return -1;
							}

							int index = indexes[i]-offset;
							if(frmMain.Instance.lst0ResultDetails.Items.Count > index)
							{
								frmMain.Instance.lst0ResultDetails.Items.RemoveAt(index);
							}
							if(frmMain.Instance.lst1ResultsContext.Items.Count > index)
							{
								frmMain.Instance.lst1ResultsContext.Items.RemoveAt(index);
							}
							srf.SearchResultMatches.RemoveAt(index);
							offset++;
						}
					}
				}
				// The changed-value warning is added to Module.ErrorMsg for the caller to show
				// once the whole run has finished.
				if(find_pattern_mismatch)
				{
					Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("File") + " : " + srf.FilePath + "\n\n" + TranslateHelper.Translate("Warning : The Value of the Original Match has changed in the File. Some Replaces may not have taken place !") + "\n\n";
				}
				return replaces_done;
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// The finally block also runs on early -1 returns and on exceptions. It closes the
				// document (a second close that fails is ignored) and moves the temporary file
				// back when SrcFile is missing.
				try
				{
					objDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,objDoc,new object[]{false});
				}
				catch{}
				System.Threading.Thread.Sleep(300);

                if (File.Exists(SrcFile))
                {
                    if (File.Exists(TempFile))
                    {
                        FileInfo fiTemp = new FileInfo(TempFile);
                        fiTemp.Attributes = FileAttributes.Normal;
                        fiTemp.Delete();
                    }
                }
                else
                {
                    File.Move(TempFile,SrcFile);
                }
			
				objDoc = null;
				objDocRange = null;
				objDocTemp = null;
				objDocPara = null;
                objDocs = null;

				// The references are cleared and a collection is forced so that the automation
				// wrappers are finalised before the method returns.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}
		#endregion

		#region ReplaceGroupsReplaceAction
		/// <summary>
		/// Group 0 is the whole match, and group x maps to pairs-table row x-1. The first group
		/// from 1 upward that has a capture decides the action, read from that row's "change"
		/// column as an int. Example: if only group 2 captured, row 1 is used. It throws when no
		/// group captured.
		/// </summary>
		public static int ReplaceGroupsReplaceAction(SearchResultMatch ma)
		{
			for(int x=1;x<ma.Groups.Count;x++)
			{
				if(ma.Groups[x].Captures.Count > 0)
				{
					return int.Parse(frmMain.Instance.dtPairs.Rows[x-1]["change"].ToString());
				}
			}
			throw new Exception("No replace text found !");
		}
		#endregion

		#region ReplaceGroupsAndCaptures
		/// <summary>
		/// In find/replace-pair mode the template is ignored and the replace text of the row of the
		/// first capturing group is returned. Outside that mode, each ${...} placeholder in the
		/// template is expanded for this match; one that fails to expand is left as typed.
		/// </summary>
		public static string ReplaceGroupsAndCaptures(string replace_text,SearchResultMatch ma)
		{
			if(frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs)
			{
				for(int x=1;x<ma.Groups.Count;x++)
				{
					if(ma.Groups[x].Captures.Count > 0)
					{
						// Pair text has "\r\n" changed to the configured newline and, if enabled,
						// its C# escape sequences decoded, the same treatment as typed replace
						// text.
						string rtext = frmMain.Instance.dtPairs.Rows[x-1]["replace"].ToString();
						rtext = rtext.Replace("\r\n",SettingsHelper.NewLineCharacter);
						if(SettingsHelper.ReplaceEscapeSequences)
						{
							rtext = StringHelper.StringFromCSharpLiteral(rtext);
						}
						return rtext;
					}
				}
				throw new Exception("No replace text found !");
			}
			else
			{
				try
				{
					// Placeholders are found lazily, so "${1}${2}" gives two matches and not one
					// that spans both.
					Regex r = new Regex(@"\$\{(?<GrouCap>.+?)\}",RegexOptions.Multiline);
					MatchCollection ms = r.Matches(replace_text);
					int length_drift = 0;
					for(int i=0;i<ms.Count;i++)
					{
						string gc = ms[i].Groups["GrouCap"].Value;
						int c = -1;
						string new_text = null;
						try
						{
							// Numeric placeholders are 1-based into ma.Captures: ${1} reads
							// Captures[0].
							if(int.TryParse(gc,out c))
							{
								c--;
								new_text = ma.Captures[c].Value;
							}
							else if(gc.ToLower() == "matchvalue")
							{
								new_text = ma.value;
							}
							else if(gc.ToLower().StartsWith("matchindex"))
							{
								int first_colon = gc.IndexOf(":");
								int second_colon = gc.IndexOf(":",first_colon+1);
								if(first_colon == -1)
								{
									new_text = (ma.SearchResultFile.SearchResultMatches.IndexOf(ma)+1).ToString();
								}
								else
								{
									int start = int.Parse(gc.Substring(first_colon+1,second_colon-first_colon-1));
									int mult = int.Parse(gc.Substring(second_colon+1));
									int index = ma.SearchResultFile.SearchResultMatches.IndexOf(ma);
									new_text = (start + mult * index).ToString();
								}
							}
							else if(gc.ToLower().StartsWith("matchcharindex"))
							{
								int first_colon = gc.IndexOf(":");
								int second_colon = gc.IndexOf(":",first_colon+1);
								int third_colon = gc.IndexOf(":",second_colon+1);
								if(first_colon == -1)
								{
									new_text = (ma.SearchResultFile.SearchResultMatches.IndexOf(ma)+1).ToString();
								}
								else
								{
									// char.Parse needs exactly one character. Anything else
									// throws, the catch below leaves new_text null, and the
									// placeholder stays in the text.
									char start = char.Parse(gc.Substring(first_colon+1,second_colon-first_colon-1));
									int mult = int.Parse(gc.Substring(second_colon+1,third_colon-second_colon-1));
									int mode = int.Parse(gc.Substring(third_colon+1));
									int index = ma.SearchResultFile.SearchResultMatches.IndexOf(ma);
									char down = 'A';
									char up = 'Z';
									int udown = down;
									int uup = up;
									int ustart = start;
									int i_index = ustart - udown;
									int i_index2 = i_index + mult * index;
									int up_down = uup - udown + 1;

									int index_times1 = i_index2 / up_down;
									int index_times2 = i_index2 % up_down;
									
									string prefix = "";
									for(int i1=0;i1<index_times1;i1++)
									{
										prefix = prefix + "A";
									}

									int u_index = index_times2 + udown;
									char c_index = (char)u_index;

									prefix = prefix + c_index.ToString();

									if(mode == 0)
									{
										new_text = prefix;
									}
									else
									{
										new_text = prefix.ToLower();
									}
								}
							}
							else if(gc.ToLower().StartsWith("fileindex"))
							{
								int first_colon = gc.IndexOf(":");
								int second_colon = gc.IndexOf(":",first_colon+1);
								if(first_colon == -1)
								{
									new_text = (frmMain.Instance.alSearchResultFiles.IndexOf(ma.SearchResultFile)+1).ToString();
								}
								else
								{
									int start = int.Parse(gc.Substring(first_colon+1,second_colon-first_colon-1));
									int mult = int.Parse(gc.Substring(second_colon+1));
									int index = frmMain.Instance.alSearchResultFiles.IndexOf(ma.SearchResultFile);
									new_text = (start + mult * index).ToString();
								}
							}
							else if(gc.ToLower().StartsWith("filecharindex"))
							{
								int first_colon = gc.IndexOf(":");
								int second_colon = gc.IndexOf(":",first_colon+1);
								int third_colon = gc.IndexOf(":",second_colon+1);
								if(first_colon == -1)
								{
									new_text = (frmMain.Instance.alSearchResultFiles.IndexOf(ma.SearchResultFile)+1).ToString();
								}
								else
								{
									char start = char.Parse(gc.Substring(first_colon+1,second_colon-first_colon-1));
									int mult = int.Parse(gc.Substring(second_colon+1,third_colon-second_colon-1));
									int mode = int.Parse(gc.Substring(third_colon+1));
									int index = frmMain.Instance.alSearchResultFiles.IndexOf(ma.SearchResultFile);
									char down = 'A';
									char up = 'Z';
									int udown = down;
									int uup = up;
									int ustart = start;
									int i_index = ustart - udown;
									int i_index2 = i_index + mult * index;
									int up_down = uup - udown + 1;

									int index_times1 = i_index2 / up_down;
									int index_times2 = i_index2 % up_down;
									
									string prefix = "";
									for(int i1=0;i1<index_times1;i1++)
									{
										prefix = prefix + "A";
									}

									int u_index = index_times2 + udown;
									char c_index = (char)u_index;

									prefix = prefix + c_index.ToString();

									if(mode == 0)
									{
										new_text = prefix;
									}
									else
									{
										new_text = prefix.ToLower();
									}
								}
							}
							else if(gc.ToLower() == "matchcount")
							{
								new_text = ma.SearchResultFile.SearchResultMatches.Count.ToString();
							}
							else if(gc.ToLower() == "filecount")
							{
								new_text = frmMain.Instance.alSearchResultFiles.Count.ToString();
							}
							else
							{
								new_text = ma.Groups[gc].Value;
							}
						}
						catch{}
						if(new_text != null)
						{
							int replace_text_len = replace_text.Length;
							// Match positions refer to the original template. length_drift carries the
							// length drift from placeholders already replaced. Example:
							// "${1}-${2}" with capture one "hello" grows by 1, so the second
							// placeholder moves from 5 to 6.
							int placeholder_start = ms[i].Index + length_drift;
							string new_repl = "";
							// The text before the placeholder is kept only if there is any; a
							// placeholder at index 0 gets no prefix.
							if(placeholder_start > 0)
							{
								new_repl = replace_text.Substring(0,placeholder_start);
							}
							new_repl = new_repl + new_text;
							int placeholder_end = ms[i].Index + ms[i].Length + length_drift;
							if(placeholder_end < replace_text.Length)
							{
								new_repl = new_repl + replace_text.Substring(placeholder_end,replace_text.Length - placeholder_end);
							}
							int new_repl_len = new_repl.Length;
							replace_text = new_repl;
							// After the splice, length_drift is updated by the new length minus
							// the old length, so the next placeholder's index is moved by the same
							// amount.
							length_drift = length_drift + new_repl_len - replace_text_len;
						}
					}
					return replace_text;
				}
				catch
				{
					return replace_text;
				}
			}
		}
		#endregion

		#region ReplaceForSearchResultFile
		/// <summary>
		/// Replaces the matches of one result file and returns the number accepted, or -1 on
		/// cancel. Non-text files go to their own handlers. Text files are read whole, each match
		/// is checked and edited in memory behind a confirmation dialog, later offsets are shifted,
		/// and the file is written back in the detected encoding. Skipped matches leave the text as
		/// it was.
		/// </summary>
		public static int ReplaceForSearchResultFile(SearchResultFile srf,string replace_text,ListBox.SelectedIndexCollection selected_indexes,int ReplaceAction,bool KeepTimestamp)
		{
			// The menu check states are written into the settings so that ShowReplaceConfirmation
			// matches the menu before confirmation decisions are made.
			if(frmMain.Instance != null)
			{
				Settings.Default.ShowMessageOnSucess = frmMain.Instance.showMessageOnSucessToolStripMenuItem.Checked;
				Settings.Default.ShowReplaceConfirmation = frmMain.Instance.showReplaceConfirmationWindowToolStripMenuItem.Checked;
			}
            // The Office automation applications are quit before every file, so the Word path
            // starts its own instance through CreateWordApplication.
            clsModule.QuitOfficeApplications();
            clsModule.QuitWordApplication();
            clsModule.QuitExcelApplication();
            clsModule.QuitPowerPointApplication();

			string file = srf.FilePath;
			bool confirm_all_from_this_file = false;
			bool skip_all_from_this_file = false;

			// The path is recorded once in Module.ChangedFiles before dispatch, so files handled
			// by the other handlers are listed as well.
			if(Module.ChangedFiles.IndexOf(file) < 0)
			{
				Module.ChangedFiles.Add(file);
			}
			bool find_pattern_mismatch = false;
			string saved_replace_text = replace_text;
			if(srf.IsFileSearch)
			{
				return FileRenameHelper.ForFileSearchReplaceForSearchResultFile(srf,replace_text,selected_indexes,ReplaceAction,KeepTimestamp);
			}
			else if(srf.IsWordDocument)
			{
				return ForMicrosoftWordReplaceForSearchResultFile(srf,replace_text,selected_indexes,ReplaceAction,KeepTimestamp);
			}
			else if(srf.IsPowerPointDocument)
			{
				return OfficeSRHelper.ForPowerPointReplaceForSearchResultFile(srf,replace_text,selected_indexes,ReplaceAction,KeepTimestamp);
			}
			else if(srf.IsExcelDocument)
			{
				return OfficeSRHelper.ForExcelReplaceForSearchResultFile(srf,replace_text,selected_indexes,ReplaceAction,KeepTimestamp);
			}
			
			int replaces_done = 0;
			DateTime TimeStamp = DateTime.Now;
			if(KeepTimestamp)
			{
				FileInfo fif1 = new FileInfo(srf.FilePath);
				TimeStamp = fif1.LastWriteTime;
			}
			string fileContent = "";
			System.Text.Encoding files_encoding = SettingsHelper.GetSearchDefaultEncoding();
			bool files_encoding_autodetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();
			System.Text.Encoding to_use = null;
			int old_end = -1;
			// The reader uses the default search encoding, with detection if enabled.
			// CurrentEncoding after ReadToEnd is kept so the file is written back in the encoding
			// actually detected.
			using(StreamReader sr = new StreamReader(srf.FilePath,files_encoding,files_encoding_autodetect))
			{
				fileContent = sr.ReadToEnd();
				to_use = sr.CurrentEncoding;
				int replaced_chars_count = 0;
				int replaced_chars_total = 0;
				int search_results_count_to_iterate = -1;
				if(selected_indexes == null)
				{
					search_results_count_to_iterate = srf.SearchResultMatches.Count;
				}
				else
				{
					search_results_count_to_iterate = selected_indexes.Count;
				}
				int search_result_index = -1;
				for(int sr1=0;sr1<search_results_count_to_iterate;sr1++)
				{
					if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
					{
						return -1;
					}
					// A skip-file or skip-all choice ends this loop. The remaining matches are
					// left unedited, but the text built so far is still written.
					if(skip_all_from_this_file || SKIP_ALL_FOR_ALL_FILES)
					{
						break;
					}
					replaced_chars_count = 0;
					if(selected_indexes == null)
					{
						search_result_index = sr1;
					}
					else
					{
						search_result_index = selected_indexes[sr1];
					}
					SearchResultMatch ma = (SearchResultMatch)srf.SearchResultMatches[search_result_index];
					replace_text = ReplaceGroupsAndCaptures(saved_replace_text,ma);

					if(frmMain.Instance != null && !frmMain.Instance.NoFindReplacePairs) ReplaceAction = ReplaceGroupsReplaceAction(ma);

					if(frmMain.Instance != null && frmMain.Instance.ReplaceListValues != null)
					{
						replace_text = frmMain.Instance.ReplaceListValues[frmMain.Instance.ReplaceListIndex];
						frmMain.Instance.ReplaceListIndex++;
						if(frmMain.Instance.ReplaceListIndex >= frmMain.Instance.ReplaceListValues.Length)
						{
							frmMain.Instance.ReplaceListIndex = 0;
						}
					}
					// A snapshot taken before the edit, so that a Skip can restore both the text
					// and this match's length change.
					string saved_fileContent = fileContent;
					int saved_replaced_chars_count = replaced_chars_count;
					// The dialog context starts two lines above the match line. Example:
					// "L1\nL2\nL3\nL4 match" with spos 12 finds "\n" at 8, 5 and 2 and starts at
					// 3, the start of "L2". When fewer lines exist, it starts at 0.
					int start_line_index = 0;
					int start_line_index2 = 0;
					if(ma.spos > 0)
					{
						start_line_index = fileContent.LastIndexOf("\n",ma.spos-1);
						if(start_line_index > 0)
						{
							start_line_index = fileContent.LastIndexOf("\n",start_line_index-1);
							if(start_line_index > 0)
							{
								start_line_index = fileContent.LastIndexOf("\n",start_line_index-1);
								if(start_line_index < 0)
								{
									start_line_index = start_line_index2;
								}
								else
								{
									start_line_index = start_line_index + "\n".Length;
								}
							}
							else
							{
								start_line_index = start_line_index2;
							}
						}
						else
						{
							start_line_index = start_line_index2;
						}
					}
					else
					{
						start_line_index = start_line_index2;
					}
					// The context ends one character before the third "\n" found after the match
					// end, which is the end of the second line after the match line. If the text
					// runs out first, it ends at the last character.
					int end_line_index = ma.epos;
					int end_line_index2 = fileContent.Length-1;
					if(end_line_index < fileContent.Length-1)
					{
						end_line_index = fileContent.IndexOf("\n",end_line_index+1);
						if(end_line_index < fileContent.Length-1 && end_line_index >0)
						{
							end_line_index = fileContent.IndexOf("\n",end_line_index+1);
							if(end_line_index < fileContent.Length-1 && end_line_index > 0)
							{
								end_line_index = fileContent.IndexOf("\n",end_line_index+1);
								if(end_line_index > fileContent.Length-1 || end_line_index < 0)
								{
									end_line_index = end_line_index2;
								}
								else
								{
									end_line_index = end_line_index - "\n".Length;
								}
							}
							else
							{
								end_line_index = end_line_index2;
							}
						}
						else
						{
							end_line_index = end_line_index2;
						}
					}
					else
					{
						end_line_index = end_line_index2;
					}
					string from_line = fileContent.Substring(start_line_index,end_line_index - start_line_index + 1);
					string keepold = "";
					try
					{
						keepold = fileContent.Substring(ma.spos,ma.epos-ma.spos);
					}
					catch{}
					// Only matches whose stored value still sits at the stored offsets are edited.
					// Others flag the changed-value warning and shift nothing.
					if(keepold == ma.value)
					{
						if(NearHelper.NearMatch())break; NearHelper.NearLine++;

						// Each action below splices fileContent and adds the length change to
						// replaced_chars_count, the same way as the Word path but on the string.
						if(ReplaceAction == SearchRelated.ReplaceReplace || ReplaceAction == SearchRelated.ReplaceGroups)
						{
							fileContent = fileContent.Substring(0,ma.spos) + replace_text + fileContent.Substring(ma.epos,(fileContent.Length-ma.epos));
							replaced_chars_count = replaced_chars_count + replace_text.Length - ma.value.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceBetweenValues)
						{
							int replaced_chars_total2 = 0;
							if(frmMain.Instance.ReplaceBetweenControl.chkTextBefore.Checked)
							{
								for(int x=0;x<ma.GroupNames.Length;x++)
								{
									if(ma.GroupNames[x] == "fdbefore")
									{
										fileContent = fileContent.Substring(0,ma.Groups[x].Index + replaced_chars_total) + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text + fileContent.Substring(ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total);
										replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - ma.Groups[x].Value.Length;
										replaced_chars_total2 = frmMain.Instance.ReplaceBetweenControl.txtBetweenBefore.Text.Length - ma.Groups[x].Value.Length;
										break;
									}
								}
							}
							if(frmMain.Instance.ReplaceBetweenControl.chkTextAfter.Checked)
							{
								for(int x=0;x<ma.GroupNames.Length;x++)
								{
									if(ma.GroupNames[x] == "fdafter")
									{
										fileContent = fileContent.Substring(0,ma.Groups[x].Index+replaced_chars_total+replaced_chars_total2) + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text + fileContent.Substring(ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total + replaced_chars_total2);
										replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceBetweenControl.txtBetweenAfter.Text.Length - ma.Groups[x].Value.Length;
										break;
									}
								}
							}
						}
						else if(ReplaceAction == SearchRelated.ReplaceMatchGroup)
						{
							for(int x=0;x<ma.GroupNames.Length;x++)
							{
								if(ma.GroupNames[x] == frmMain.Instance.ReplaceMatchGroup.txtMatchGroupName.Text)
								{
									fileContent = fileContent.Substring(0,ma.Groups[x].Index + replaced_chars_total) + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text + fileContent.Substring(ma.Groups[x].Index + ma.Groups[x].Value.Length + replaced_chars_total);
									replaced_chars_count = replaced_chars_count + frmMain.Instance.ReplaceMatchGroup.txtMatchGroupValue.Text.Length - ma.Groups[x].Value.Length;
									break;
								}
							}
						}
						else if(ReplaceAction == SearchRelated.ReplaceBefore)
						{
							fileContent = fileContent.Substring(0,ma.spos) + replace_text + ma.value + fileContent.Substring(ma.epos,(fileContent.Length-ma.epos));
							replaced_chars_count = replaced_chars_count + replace_text.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceAfter)
						{
							fileContent = fileContent.Substring(0,ma.spos) + ma.value + replace_text + fileContent.Substring(ma.epos,(fileContent.Length-ma.epos));
							replaced_chars_count = replaced_chars_count + replace_text.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceClear)
						{
							fileContent = fileContent.Substring(0,ma.spos) + fileContent.Substring(ma.epos,(fileContent.Length-ma.epos));
							replaced_chars_count = replaced_chars_count - ma.value.Length;
						}
						else if(ReplaceAction == SearchRelated.ReplaceClearWithBlankChar)
						{
							fileContent = fileContent.Substring(0,ma.spos) + MiscHelper.GetClearString(ma.value.Length) + fileContent.Substring(ma.epos,(fileContent.Length-ma.epos));
						}
						else if(ReplaceAction == SearchRelated.ReplaceDelete)
						{
							// The line starts just after the "\n" before the match, so the
							// previous line keeps its line break.
							int old_start = 0;
							if(!(ma.spos+replaced_chars_count < 0))
							{
								// Example: "ab\ncd\nef" with a match at 4 gives old_start 3 and
								// old_end 5, then 6, leaving "ab\nef" and a change of -3.
								old_start = fileContent.LastIndexOf("\n",ma.spos) + 1;
							}
							old_end = fileContent.Length;
							if(!(ma.spos < 0))
							{
								old_end = fileContent.IndexOf("\n",ma.spos);
							}
							else
							{
								old_end = fileContent.IndexOf("\n",0);
							}
							if(old_start < 0)
							{
								old_start = 0;
							}
							if(old_end < 0)
							{
								old_end = fileContent.Length;
							}
							else
							{
								old_end++;
							}
							string remaining_content = "";
							if(old_start > 0)
							{
								remaining_content = fileContent.Substring(0,old_start);
							}
							if(old_end > 0 && fileContent.Length-old_end > 0)
							{
								remaining_content += fileContent.Substring(old_end,fileContent.Length-old_end);
							}
							replaced_chars_count = replaced_chars_count - (old_end - old_start);
							fileContent = remaining_content;
						}
						// The edited context covers the same lines as from_line, and its length is
						// adjusted by this match's change so the end still falls on the same line
						// end.
						string to_line = fileContent.Substring(start_line_index,end_line_index - start_line_index + 1 + replaced_chars_count);

						frmReplaceConfirmation.Instance.ReplaceFromText = from_line;
						frmReplaceConfirmation.Instance.ReplaceToText = to_line;
						frmReplaceConfirmation.Instance.File = ma.SearchResultFile.FilePath;
						if(start_line_index == 0)
						{
							frmReplaceConfirmation.Instance.FromStart = ma.spos - start_line_index;
						}
						else
						{
							frmReplaceConfirmation.Instance.FromStart = ma.spos - start_line_index - 2;
						}
						// The highlight ends differ by the length change. Example: "cat" replaced
						// by "tiger" gives FromEnd = FromStart + 3 and ToEnd = FromStart + 5.
						frmReplaceConfirmation.Instance.FromEnd = frmReplaceConfirmation.Instance.FromStart + ma.value.Length;
						frmReplaceConfirmation.Instance.ToStart = frmReplaceConfirmation.Instance.FromStart;
						frmReplaceConfirmation.Instance.ToEnd = frmReplaceConfirmation.Instance.FromStart + ma.value.Length + replaced_chars_count;
						// The dialog is shown unless a confirm-all flag is set. The DoEvents loop
						// keeps the UI running until the dialog sets ResultAction to something
						// other than NotSet.
						if(!CONFIRM_ALL_FOR_ALL_FILES && !confirm_all_from_this_file)
						{
							frmReplaceConfirmation.Instance.ShowConfirmation();
							while(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.NotSet)
							{
								Application.DoEvents();
							}
						}
						// The confirm flags are tested too, because when the dialog is not shown
						// ResultAction still holds the value from an earlier match.
						if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OK || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForAll || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForFile || CONFIRM_ALL_FOR_ALL_FILES || confirm_all_from_this_file)
						{
							if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForAll)
							{
								CONFIRM_ALL_FOR_ALL_FILES = true;
							}
							else if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.OkForFile)
							{
								confirm_all_from_this_file = true;
							}
							replaces_done++;
							// After a line deletion, later selected matches ending at or before
							// old_end lay in the removed line and are stepped over by advancing
							// sr1.
							if(ReplaceAction == SearchRelated.ReplaceDelete)
							{
								for(int rm=sr1+1;rm < search_results_count_to_iterate;rm++)
								{
									if(selected_indexes == null)
									{
										search_result_index = rm;
									}
									else
									{
										search_result_index = selected_indexes[rm];
									}
									ma = (SearchResultMatch)srf.SearchResultMatches[search_result_index];
									if(ma.epos <= old_end)
									{
										sr1++;
									}
									else
									{
										break;
									}
								}
							}
						}
						else if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.Skip || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipAll || frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipFile)
						{
							fileContent = saved_fileContent;
							replaced_chars_count = saved_replaced_chars_count;
							if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipFile)
							{
								skip_all_from_this_file = true;
							}
							else if(frmReplaceConfirmation.Instance.ResultAction == frmReplaceConfirmation.ResultActionEnum.SkipAll)
							{
								SKIP_ALL_FOR_ALL_FILES = true;
							}
						}
						// If the dialog's show-confirmation option was cleared, the rest of the
						// run auto-accepts and the setting is saved as off.
						if(!frmReplaceConfirmation.Instance.ShowReplaceConfirmation)
						{
							CONFIRM_ALL_FOR_ALL_FILES = true;
							Settings.Default.ShowReplaceConfirmation = false;
						}
					}
					else
					{
						find_pattern_mismatch = true;
					}
					// In a text file all later stored matches share one text, so each one,
					// selected or not, moves by this match's change. Example: +2 moves a match at
					// 10 to 13 to 12 to 15.
					search_result_index = -1;
					if(selected_indexes == null)
					{
						search_result_index = sr1+1;
					}
					else
					{
						search_result_index = selected_indexes[sr1]+1;
					}
					replaced_chars_total = replaced_chars_total + replaced_chars_count;
					for(int sr2=search_result_index;sr2 < srf.SearchResultMatches.Count;sr2++)
					{
						SearchResultMatch ma1 = (SearchResultMatch)srf.SearchResultMatches[sr2];
						ma1.spos = ma1.spos + replaced_chars_count;
						ma1.epos = ma1.epos + replaced_chars_count;
					}
				}
			}
			// The file on disk has not been written yet, so the backup holds the content from
			// before this run's edits.
			if(SettingsHelper.KeepBackupFiles)
			{
				File.Copy(srf.FilePath,srf.FilePath + SettingsHelper.BackupFilesExtension,true);
					
				if(KeepTimestamp)
				{
					FileInfo fif1 = new FileInfo(srf.FilePath + SettingsHelper.BackupFilesExtension);
					fif1.LastWriteTime = TimeStamp;
				}
				SearchProject.Instance.LastBackupFiles.Add(srf.FilePath + SettingsHelper.BackupFilesExtension);
			}
			// The whole file is overwritten in the encoding detected on reading, even when every
			// match was skipped.
			using(StreamWriter sw = new StreamWriter(srf.FilePath,false,to_use))
			{
				sw.Write(fileContent);
				sw.Flush();
				sw.Close();
			}
			if(KeepTimestamp)
			{
				FileInfo fif1 = new FileInfo(srf.FilePath);
				fif1.LastWriteTime = TimeStamp;
			}
			// A cancel seen inside the loop returns before anything is written; one seen here
			// comes after the write.
			if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
			{
				return -1;
			}
			// Same removal of handled selections from the lists and the match list as in the Word
			// path, one offset per entry already removed.
			if(selected_indexes != null)
			{
				int[] indexes = new int[selected_indexes.Count];
				selected_indexes.CopyTo(indexes,0);
				if(selected_indexes == null)
				{
					frmMain.Instance.lst0ResultDetails.Items.Clear();
					frmMain.Instance.lst1ResultsContext.Items.Clear();
					srf.SearchResultMatches = new ArrayList();
				}
				else
				{
					int offset = 0;
					for(int i=0;i<=indexes.GetUpperBound(0);i++)
					{
						if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
						{
							return -1;
						}

						int index = indexes[i]-offset;
						if(frmMain.Instance.lst0ResultDetails.Items.Count > index)
						{
							frmMain.Instance.lst0ResultDetails.Items.RemoveAt(index);
						}
						if(frmMain.Instance.lst1ResultsContext.Items.Count > index)
						{
							frmMain.Instance.lst1ResultsContext.Items.RemoveAt(index);
						}
						srf.SearchResultMatches.RemoveAt(index);
						offset++;
					}
				}
			}
			if(find_pattern_mismatch)
			{
				Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("File") + " : " + srf.FilePath + "\n\n" + TranslateHelper.Translate("Warning : The Value of the Original Match has changed in the File. Some Replaces may not have taken place !") + "\n\n";
			}
			return replaces_done;
		}
		#endregion

		#region ReplaceAllForFile
		/// <summary>
		/// Replaces every match in each file selected in the visible results tab, after a yes/no
		/// prompt. Each file's error is collected into Module.ErrorMsg rather than stopping the
		/// run, and the collected messages are shown at the end.
		/// </summary>
		public static void ReplaceAllForFile()
		{
			try
			{
				Settings.Default.ShowMessageOnSucess = frmMain.Instance.showMessageOnSucessToolStripMenuItem.Checked;
				Settings.Default.ShowReplaceConfirmation = frmMain.Instance.showReplaceConfirmationWindowToolStripMenuItem.Checked;
                clsModule.QuitOfficeApplications();
                clsModule.QuitWordApplication();
                clsModule.QuitExcelApplication();
                clsModule.QuitPowerPointApplication();

				// The error text, the cancel flag and any list values left from an earlier run are
				// cleared before anything is read.
				Module.ErrorMsg = "";
				frmMain.Instance.CancelledSearch = false;
				frmMain.Instance.ReplaceListValues = null;
				System.Text.Encoding files_encoding = SettingsHelper.GetSearchDefaultEncoding();
				bool files_encoding_autodetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

				string replace_text = "";
				SearchProject.Instance.UpdateSearchCriteria();
				int mode = frmMain.Instance.cmbActionType.SelectedIndex;
				TextBox txt_replace = frmMain.Instance.txtReplace;
				if(MessageBox.Show("Are you sure that you want to replace the text in the selected files ?","Replace text in Files ?",MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
				{
					return;
				}
				ListView.SelectedIndexCollection lv_indexes = null;
				// The file list is chosen by comparing the tab caption with the translated names.
				// Any other tab leaves lv_indexes null, which ends here with the select-a-file
				// message.
				if(frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results"))
				{
					lv_indexes = frmMain.Instance.lv0Results.SelectedIndices;
				}
				else if(frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results with Context"))
				{
					lv_indexes = frmMain.Instance.lv1ResultsContext.SelectedIndices;
				}
				
				if(lv_indexes == null || lv_indexes.Count == 0)
				{
					Module.ShowMessage("Please select a file");
					return;
				}

				frmMain.Instance.ReplaceListValues = null;
				frmMain.Instance.ReplaceListIndex = 0;
				// In list mode txtReplace holds the path of a list file. A leading "###\n" splits
				// on that marker, so "###\nfoo\n###\nbar" gives "", "foo\n" and "bar". Otherwise
				// each line is one value, so "a\r\nb" gives "a" and "b".
				if(frmMain.Instance.cmbActionType.SelectedIndex == SearchRelated.ReplaceGroups)
				{
					if(!File.Exists(txt_replace.Text))
					{
						Module.ShowMessage("Please specify a valid Replace List Text File !");
						return;
					}
					using(StreamReader sr = new StreamReader(frmMain.Instance.txtReplace.Text,files_encoding,files_encoding_autodetect))
					{
						replace_text = sr.ReadToEnd();
					}
					frmMain.Instance.ReplaceListValues = null;
					if(replace_text.StartsWith("###\n"))
					{
						frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"###\n"},StringSplitOptions.None);
					}
					else if(replace_text.StartsWith("###\r\n"))
					{
						frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"###\r\n"},StringSplitOptions.None);
					}
					else
					{
						if(replace_text.IndexOf("\r\n") >= 0)
						{
							frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"\r\n"},StringSplitOptions.None);
						}
						else
						{
							frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"\n"},StringSplitOptions.None);
						}
					}
				}
				// The action list's index 0 ends the run here, after a list file has already been
				// loaded.
				if(mode == (int)eReplaceAction.NONE)
				{
					return;
				}
				// Text that starts with the translated "Replace with file : " names a file whose
				// content is the replacement; the path must exist before anything is changed.
				if(txt_replace.Text.StartsWith(TranslateHelper.Translate("Replace with file : ")))
				{
					int l = TranslateHelper.Translate("Replace with file : ").Length;
					string file_name = txt_replace.Text.Substring(l,txt_replace.Text.Length-l);
					if(!File.Exists(file_name))
					{
						MessageBox.Show("Please specify a valid replace file");
						return;
					}
				}
				frmReplaceConfirmation frm = new frmReplaceConfirmation();
				// The confirmation flags are reset for this run: confirm-all starts on when the
				// confirmation window is disabled, and skip-all always starts off.
				CONFIRM_ALL_FOR_ALL_FILES = !Settings.Default.ShowReplaceConfirmation;
				SKIP_ALL_FOR_ALL_FILES = false;

				// File content is used exactly as read, while typed text gets the newline
				// conversion and optional escape decoding.
				if(txt_replace.Text.StartsWith(TranslateHelper.Translate("Replace with file : ")))
				{
					string file_name = txt_replace.Text.Substring(TranslateHelper.Translate("Replace with file : ").Length,txt_replace.Text.Length-TranslateHelper.Translate("Replace with file : ").Length);
					using(StreamReader sr = new StreamReader(file_name,files_encoding,files_encoding_autodetect))
					{
						replace_text = sr.ReadToEnd();
					}
				}
				else
				{
					replace_text = txt_replace.Text.Replace("\r\n",SettingsHelper.NewLineCharacter);
					if(SettingsHelper.ReplaceEscapeSequences)
					{
						replace_text = StringHelper.StringFromCSharpLiteral(replace_text);
					}
				}

				bool some_files_have_failed = false;
				// Each selected file is processed with all of its matches (null indices), using
				// the action and timestamp option of the current search item rather than the combo
				// index.
				for(int i=0;i<lv_indexes.Count;i++)
				{
					SearchResultFile srf = (SearchResultFile)frmMain.Instance.alSearchResultFiles[lv_indexes[i]];
					SearchCriteria SearchItem = SearchProject.Instance.SearchItems[frmMain.Instance.SearchItemIndex];

					try
					{
						ReplaceForSearchResultFile(srf,replace_text,null,SearchItem.ReplaceAction,SearchItem.RetainModifiedTimestampOnReplace);
					}
					catch(Exception replaceException)
					{
						Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("Error could not replace text for File") + " : " + srf.FilePath + "\n\n" + replaceException.Message + "\n\n";
						some_files_have_failed = true;
					}
					if(frmMain.Instance != null && frmMain.Instance.CancelledSearch)
					{
						return;
					}
				}
				// When NearHelper.NearMatch() is true, the frmPleaseBuy dialog is shown instead of
				// the completion message.
				if(NearHelper.NearMatch())
				{
					frmPleaseBuy frmPleaseBuy1 = new frmPleaseBuy();
					frmPleaseBuy1.ShowDialog(frmMain.Instance);
				}
				else
				{
					if(some_files_have_failed)
					{
						Module.ShowMessage("Operation completed with Errors");
					}
					else
					{
						Module.ShowMessage("Operation completed successfully");
					}
				}
				// Collected errors and changed-value warnings are shown in one dialog, except
				// while a search project is being executed.
				if(Module.ErrorMsg != string.Empty && !SearchProject.Instance.ExecutingProject)
				{
					frmMessage frmMessage1 = new frmMessage();
					frmMessage1.lblMsg.Text = TranslateHelper.Translate("Replace Operation completed with Errors.");
					frmMessage1.txtMsg.AppendText(Module.ErrorMsg.Replace("\n","\r\n"));
					frmMessage1.ShowDialog();
				}
			}
			catch(Exception eee)
			{
				Module.ShowError("An error occured",eee);
			}
		}
		#endregion

		#region ReplaceSelected
		/// <summary>
		/// Replaces the selected matches of the file last chosen in the results, after checking
		/// that a file and at least one match are selected and that the file is not an archive.
		/// </summary>
		public static void ReplaceSelected()
		{
			Settings.Default.ShowMessageOnSucess = frmMain.Instance.showMessageOnSucessToolStripMenuItem.Checked;
			Settings.Default.ShowReplaceConfirmation = frmMain.Instance.showReplaceConfirmationWindowToolStripMenuItem.Checked;
            clsModule.QuitOfficeApplications();
            clsModule.QuitWordApplication();
            clsModule.QuitExcelApplication();
            clsModule.QuitPowerPointApplication();
			frmMain.Instance.CancelledSearch = false;
			frmMain.Instance.ReplaceListValues = null;

			string replace_text = "";
			try
			{
				Module.ErrorMsg = "";
				System.Text.Encoding files_encoding = SettingsHelper.GetSearchDefaultEncoding();
				bool files_encoding_autodetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();
				SearchProject.Instance.UpdateSearchCriteria();
				// The backup list is renewed, so after this run LastBackupFiles holds only the
				// backups made by this run.
				SearchProject.Instance.LastBackupFiles = new LastBackupStringArrayList();
				int mode = frmMain.Instance.cmbActionType.SelectedIndex;
				TextBox txt_replace = frmMain.Instance.txtReplace;
				SearchResultFile srf = frmMain.Instance.LastSearchResultFile;
				if(srf == null)
				{
					Module.ShowMessage("Please select a file");
					return;
				}
				if(srf.IsArchive)
				{
					Module.ShowMessage("The selected File is a compressed Archive and therefore the Replace Function cannot be executed !");
					return;
				}
				ListBox.SelectedIndexCollection lstSelectedIndexes = MiscHelper.GetMultipleSelectedSearchResultMatchIndex();

				// Nothing is changed when no match is selected.
				if(lstSelectedIndexes.Count == 0)
				{
					Module.ShowMessage("Please select a search match");
					return;
				}

				frmMain.Instance.ReplaceListValues = null;
				frmMain.Instance.ReplaceListIndex = 0;
				if(frmMain.Instance.cmbActionType.SelectedIndex == SearchRelated.ReplaceGroups)
				{
					if(!File.Exists(txt_replace.Text))
					{
						Module.ShowMessage("Please specify a valid Replace List Text File !");
						return;
					}
					using(StreamReader sr = new StreamReader(frmMain.Instance.txtReplace.Text,files_encoding,files_encoding_autodetect))
					{
						replace_text = sr.ReadToEnd();
					}
					frmMain.Instance.ReplaceListValues = null;
					if(replace_text.StartsWith("###\n"))
					{
						frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"###\n"},StringSplitOptions.None);
					}
					else if(replace_text.StartsWith("###\r\n"))
					{
						frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"###\r\n"},StringSplitOptions.None);
					}
					else
					{
						if(replace_text.IndexOf("\r\n") >= 0)
						{
							frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"\r\n"},StringSplitOptions.None);
						}
						else
						{
							frmMain.Instance.ReplaceListValues = replace_text.Split(new string[]{"\n"},StringSplitOptions.None);
						}
					}
				}
				if(mode == (int)eReplaceAction.NONE)
				{
					return;
				}
				if(txt_replace.Text.StartsWith(TranslateHelper.Translate("Replace with file : ")))
				{
					int l = TranslateHelper.Translate("Replace with file : ").Length;
					string file_name = txt_replace.Text.Substring(l,txt_replace.Text.Length-l);
					if(!File.Exists(file_name))
					{
						MessageBox.Show("Please specify a valid replace file");
						return;
					}
				}
				frmReplaceConfirmation frm = new frmReplaceConfirmation();
				CONFIRM_ALL_FOR_ALL_FILES = !Settings.Default.ShowReplaceConfirmation;
				SKIP_ALL_FOR_ALL_FILES = false;

				if(txt_replace.Text.StartsWith(TranslateHelper.Translate("Replace with file : ")))
				{
					string file_name = txt_replace.Text.Substring(TranslateHelper.Translate("Replace with file : ").Length,txt_replace.Text.Length-TranslateHelper.Translate("Replace with file : ").Length);
					using(StreamReader sr = new StreamReader(file_name,files_encoding,files_encoding_autodetect))
					{
						replace_text = sr.ReadToEnd();
					}
				}
				else
				{
					replace_text = txt_replace.Text.Replace("\r\n",SettingsHelper.NewLineCharacter);
					if(SettingsHelper.ReplaceEscapeSequences)
					{
						replace_text = StringHelper.StringFromCSharpLiteral(replace_text);
					}
				}

				// The action and timestamp option come from the current search item, as in
				// ReplaceAllForFile.
				SearchCriteria SearchItem = SearchProject.Instance.SearchItems[frmMain.Instance.SearchItemIndex];

				bool some_files_have_failed = false;
				// The progress indicator and cancel button stay visible during the loop and are
				// hidden when it ends or on a cancel.
				frmMain.Instance.tsbProgress.Visible = true;
				frmMain.Instance.tsbCancel.Visible = true;
				frmMain.Instance.tsbCancel.Enabled = true;
				for(int i=0;i<lstSelectedIndexes.Count;i++)
				{
					// A cancel noticed between passes hides the progress controls and returns
					// without a completion message.
					if(frmMain.Instance.CancelledSearch)
					{
						frmMain.Instance.tsbProgress.Visible = false;
						frmMain.Instance.tsbCancel.Visible = false;
						return;
					}
					try
					{
						// The selection is passed so that only those matches are visited and then
						// removed from the result lists.
						ReplaceForSearchResultFile(srf,replace_text,lstSelectedIndexes,SearchItem.ReplaceAction,SearchItem.RetainModifiedTimestampOnReplace);
					}
					catch(Exception replaceException)
					{
						Module.ErrorMsg = Module.ErrorMsg + TranslateHelper.Translate("Error could not replace text for File") + " : " + srf.FilePath + "\n\n" + replaceException.Message + "\n\n";
						some_files_have_failed = true;
					}
				}
				frmMain.Instance.tsbProgress.Visible = false;
				frmMain.Instance.tsbCancel.Visible = false;
				if(NearHelper.NearMatch())
				{
					frmPleaseBuy frmPleaseBuy1 = new frmPleaseBuy();
					frmPleaseBuy1.ShowDialog(frmMain.Instance);
				}
				else
				{
					if(some_files_have_failed)
					{
						Module.ShowMessage("Operation completed with Errors");
					}
					else
					{
						// Unlike ReplaceAllForFile, the success message is shown only when
						// ShowMessageOnSucess is set.
						if(Settings.Default.ShowMessageOnSucess)
						{
							Module.ShowMessage("Operation completed successfully");
						}
					}
				}
				if(Module.ErrorMsg != string.Empty && !SearchProject.Instance.ExecutingProject)
				{
					frmMessage frmMessage1 = new frmMessage();
					frmMessage1.lblMsg.Text = TranslateHelper.Translate("Replace Operation completed with Errors.");
					frmMessage1.txtMsg.AppendText(Module.ErrorMsg.Replace("\n","\r\n"));
					frmMessage1.ShowDialog();
				}
			}
			catch(Exception eee)
			{
				Module.ShowError("An error occured",eee);
			}
		}
		#endregion
	}
}
