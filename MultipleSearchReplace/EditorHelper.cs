/*
 * Loads the file of the main form's last selected search result into the rtbResult editor box,
 * rebuilding the text piece by piece so each match can be colored. The box is cleared and reset
 * first. The whole file is then read with the default search encoding, using the unpacked copy for
 * archives. For each match in list order, the gap text before it is appended in black on white,
 * then the match text, which gets blue on yellow when the file still holds the match's value at
 * its position. The colored match positions are recorded in the box's lists, the rest of the file
 * is appended, the box is marked initialized with OldText as its snapshot, and the caret moves to
 * the selected match.
 */
using System;
using System.Text;
using System.IO;

namespace MultipleSearchReplace
{
    internal class EditorHelper
    {
        public static void PrepareTextbox(int search_result_match_index)
        {
            try
            {
                // The index actually used comes from the main form and replaces the argument. A
                // negative value sends the caret to the start of the text.
                search_result_match_index = frmMain.Instance.LastSearchResultMatchIndex;
                frmMain.Instance.rtbResult.Text = "";
                // Clearing Text and then setting Initialized to false empties the position lists,
                // OldText and the path before the rebuild starts.
                frmMain.Instance.rtbResult.Initialized = false;

                SearchResultFile sr = frmMain.Instance.LastSearchResultFile;
                if (sr == null) return;


                // Determine the appropriate file to read from
                string filepath = sr.FilePath;
                if (sr.IsArchive) filepath = sr.UnCompressedFilepath;

                // Open the file for reading
                Encoding ef = SettingsHelper.GetSearchDefaultEncoding();
                // Passed to StreamReader as detectEncodingFromByteOrderMarks: when true, a byte
                // order mark in the file overrides the default encoding.
                bool efd = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

                using (StreamReader sr_instance = new StreamReader(filepath, ef, efd))
                {
                    string file_content = "";

                    try
                    {
                        file_content = sr_instance.ReadToEnd();
                    }
                    catch (Exception ex)
                    {
                        // After a read error, file_content stays empty. A match Substring past its
                        // end then throws, and the outer catch ends the method quietly.
                        Module.ShowError("Could not read file", ex);
                    }

                    // Marks the file offset up to which text is already in the box. It moves to
                    // each match's epos.
                    int added_text_pos = 0;

                    // Loop over all search result matches
                    for (int i = 0; i < sr.SearchResultMatches.Count; i++)
                    {
                        // Set the default color and font
                        frmMain.Instance.rtbResult.SelectionBackColor = System.Drawing.Color.White;
                        frmMain.Instance.rtbResult.SelectionColor = System.Drawing.Color.Black;

                        // Get the search result match
                        SearchResultMatch srm = (SearchResultMatch)sr.SearchResultMatches[i];

                        // Add the text before the search match which was not added before
                        if (srm.spos > 0 && added_text_pos < srm.spos)
                        {
                            // Gap text is added only when the match starts beyond added_text_pos.
                            // With added_text_pos 5 and spos 12, the 7 characters from offset 5
                            // are added. A match at offset 0, or one starting before the previous
                            // epos, adds no gap.
                            frmMain.Instance.rtbResult.SelectedText = file_content.Substring(added_text_pos, (srm.spos - added_text_pos));
                            // Moving the caret to the end makes the next SelectedText assignment
                            // append, and it takes the colors set just before it.
                            frmMain.Instance.rtbResult.Select(frmMain.Instance.rtbResult.Text.Length, 0);
                        }

                        bool IsYellowBackGround = false;
                        // The yellow coloring and the recorded positions apply only when the file
                        // text at spos still equals the value. Otherwise the same span is inserted
                        // in black on white and no position is recorded for it.
                        if (file_content.Substring(srm.spos, srm.value.Length) == srm.value)
                        {
                            IsYellowBackGround = true;

                            frmMain.Instance.rtbResult.SelectionBackColor = System.Drawing.Color.Yellow;
                            frmMain.Instance.rtbResult.SelectionColor = System.Drawing.Color.Blue;

                            // Positions refer to the box text, not to file offsets. The start is
                            // the insert point: with 10 characters already in the box it is 10.
                            frmMain.Instance.rtbResult.alResultMatchesSpos.Add(frmMain.Instance.rtbResult.Text.Length);
                        }
                        else
                        {
                            frmMain.Instance.rtbResult.SelectionBackColor = System.Drawing.Color.White;
                            frmMain.Instance.rtbResult.SelectionColor = System.Drawing.Color.Black;
                        }
                        // The inserted text is copied from the file at spos with the value's
                        // length, not from the value itself.
                        frmMain.Instance.rtbResult.SelectedText = file_content.Substring(srm.spos, srm.value.Length);

                        if (IsYellowBackGround)
                        {
                            // The end is the last character of the inserted match: with 10
                            // characters before a 3-character match, start 10 and end 12.
                            frmMain.Instance.rtbResult.alResultMatchesEpos.Add(frmMain.Instance.rtbResult.Text.Length - 1);
                        }

                        frmMain.Instance.rtbResult.Select(frmMain.Instance.rtbResult.Text.Length, 0);

                        added_text_pos = srm.epos;
                    }

                    // Add the remaining text after the last search match
                    frmMain.Instance.rtbResult.Select(frmMain.Instance.rtbResult.Text.Length, 0);
                    frmMain.Instance.rtbResult.SelectionBackColor = System.Drawing.Color.White;
                    frmMain.Instance.rtbResult.SelectionColor = System.Drawing.Color.Black;
                    // The tail runs from the last match's epos, or from 0 when there are no
                    // matches, to the end of the file.
                    frmMain.Instance.rtbResult.SelectedText = file_content.Substring(added_text_pos, (file_content.Length - added_text_pos));
                    frmMain.Instance.rtbResult.Select(0, 0);

                    // Mark as initialized
                    frmMain.Instance.rtbResult.Filepath = sr.FilePath;
                    // Filepath is set only after the rebuild, which also updates the editor label.
                    // OldText is taken after Initialized, so it equals the rebuilt text.
                    frmMain.Instance.rtbResult.Initialized = true;
                    frmMain.Instance.rtbResult.OldText = frmMain.Instance.rtbResult.Text;

                    if (search_result_match_index >= 0)
                    {
                        // Get Result Pos
                        int result_pos = (int)frmMain.Instance.rtbResult.alResultMatchesSpos[search_result_match_index];
                        
                        // go to the current submatch
                        frmMain.Instance.rtbResult.Select(result_pos, 0);
                    }
                    else
                    {
                        try
                        {
                            frmMain.Instance.rtbResult.Select(0, 0);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }
    }
}
