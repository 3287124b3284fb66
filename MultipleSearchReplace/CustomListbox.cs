/*
 * Two owner-drawn list boxes that paint search result matches, each reading its own public
 * SearchResultMatches list by item index. That list must therefore hold one SearchResultMatch per
 * item, in the same order as Items. CustomListbox draws each match on one row: a location prefix,
 * the text before the match, the match in bold blue on yellow, and the rest of the line.
 * CustomListboxMultiline draws every line of the match's context on its own row and sizes each
 * item from that line count. Both controls raise HorizontalExtent to the widest content they
 * handle and never lower it. Every text piece is cut to MAX_CH characters before it is measured.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace MultipleSearchReplace
{
    public class CustomListbox : ListBox
    {
        /// <summary>
        /// Each piece of text (before, match, after) is cut to this many characters before
        /// measuring, so one very long line cannot make MeasureString and DrawString work on
        /// unbounded text.
        /// </summary>
        private const int MAX_CH = 500;
        /// <summary>
        /// Read with e.Index and cast to SearchResultMatch, so it must line up with Items. While it
        /// is empty, items get only their background and focus rectangle, with no text.
        /// </summary>
        public ArrayList SearchResultMatches = new ArrayList();
        /// <summary>
        /// Used for the location prefix and the text around the match. Its Height is also the row
        /// height given in MeasureItem.
        /// </summary>
        private Font FontRegular = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        /// <summary>
        /// Used only for the matched text, at the same 8 point size as the regular font, so a
        /// single row height fits both.
        /// </summary>
        private Font FontBold = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);

        public CustomListbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OwnerDrawVariable makes the control ask MeasureItem for each item's height and leave
        /// painting to DrawItem. Both events are routed to the handlers below.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.CustomListbox_DrawItem);
            this.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(CustomListbox_MeasureItem);
            this.ResumeLayout(false);
        }

        public void CustomListbox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index means there is no item to paint, for example when the list is
            // empty.
            if (e.Index < 0) return;

            if (this.SearchResultMatches.Count == 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
            }
            else
            {
                string line1 = "";
                string highlight1 = "";
                string line2 = "";

                // The cast throws if Items holds more entries than SearchResultMatches, since both
                // are indexed by the same e.Index.
                SearchResultMatch match = (SearchResultMatch)SearchResultMatches[e.Index];

                string line_number = "";
                // The location prefix depends on the file type. Excel shows the sheet and the
                // cell, with the column converted by OfficeSRHelper.CellIntToCellAlpha and
                // followed by the row. Word and PDF show header, footer or page plus the line. Any
                // other file shows only the line number.
                if (match.SearchResultFile.IsExcelDocument)
                {
                    line_number = TranslateHelper.Translate("Sheet") + " : " + match.SearchResultExcelContext.Worksheet.ToString() + " - " + TranslateHelper.Translate("Cell") + " : " + OfficeSRHelper.CellIntToCellAlpha(match.SearchResultExcelContext.Col) + match.SearchResultExcelContext.Row.ToString();
                }
                else if (match.SearchResultFile.IsPDFDocument || match.SearchResultFile.IsWordDocument)
                {
                    int page = match.PDFPage;
                    // Only a PDF page is shifted by one for display: a stored PDFPage of 0 shows
                    // as "Page : 1". A Word page is shown as stored.
                    if (match.SearchResultFile.IsPDFDocument) page++;

                    // For Word, the header and footer cases come before the page case, and both
                    // show HeaderNumber instead of a page.
                    if (match.SearchResultFile.IsWordDocument && match.SearchResultWordContext.IsHeader)
                    {
                        line_number = TranslateHelper.Translate("Header") + " : " + match.SearchResultWordContext.HeaderNumber.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + match.SearchResultContext.line_number.ToString() + " : ";
                    }
                    else if (match.SearchResultFile.IsWordDocument && match.SearchResultWordContext.IsFooter)
                    {
                        line_number = TranslateHelper.Translate("Footer") + " : " + match.SearchResultWordContext.HeaderNumber.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + match.SearchResultContext.line_number.ToString() + " : ";
                    }
                    else
                    {
                        line_number = TranslateHelper.Translate("Page") + " : " + page.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + match.SearchResultContext.line_number.ToString() + " : ";
                    }
                }
                else
                {
                    line_number = match.SearchResultContext.line_number.ToString() + " : ";
                }

                // Text before the match runs from the start of the line up to line_spos. If
                // Substring throws, for example when line_spos is past the end of the line, the
                // empty catch leaves the piece as "".
                try { line1 = match.SearchResultContext.line.Substring(0, match.SearchResultContext.line_spos); }
                catch { }

                try
                {
                    // The highlight is clipped at the end of the line. With a 20-character line,
                    // line_spos 15 and an 8-character value, 15 + 8 = 23 > 20, so only 5
                    // characters are taken. Otherwise exactly value.Length characters are taken.
                    if (match.SearchResultContext.line_spos + match.value.Length > match.SearchResultContext.line.Length)
                    {
                        highlight1 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_spos, match.SearchResultContext.line.Length - match.SearchResultContext.line_spos);
                    }
                    else
                    {
                        highlight1 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_spos, match.value.Length);
                    }
                }
                catch { }

                // Text after the match runs from line_epos to the end of the line. For a
                // 20-character line with line_epos 18 this gives 2 characters. An out-of-range
                // line_epos leaves "".
                try { line2 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_epos, match.SearchResultContext.line.Length - match.SearchResultContext.line_epos); }
                catch { }

                e.DrawBackground();
                e.DrawFocusRectangle();

                // The truncation happens after the pieces are cut out, so the widths measured
                // below belong to the shortened text.
                if (line1.Length > MAX_CH) line1 = line1.Substring(0, MAX_CH);
                if (highlight1.Length > MAX_CH) highlight1 = highlight1.Substring(0, MAX_CH);
                if (line2.Length > MAX_CH) line2 = line2.Substring(0, MAX_CH);

                SizeF sizeNum = e.Graphics.MeasureString(line_number, FontRegular);
                SizeF size1 = e.Graphics.MeasureString(line1, FontRegular);
                SizeF sizeH = e.Graphics.MeasureString(highlight1, FontBold);
                SizeF size2 = e.Graphics.MeasureString(line2, FontRegular);

                // The rectangles are laid out left to right, each starting where the previous
                // measured width ends. The prefix and before-text rectangles span the full item
                // height, while the highlight and after-text rectangles use their measured height.
                RectangleF rectNum = new RectangleF(e.Bounds.Left, e.Bounds.Top, sizeNum.Width, e.Bounds.Height);
                RectangleF rect1 = new RectangleF(e.Bounds.Left + sizeNum.Width, e.Bounds.Top, size1.Width, e.Bounds.Height);
                RectangleF rectH = new RectangleF(rect1.Left + rect1.Width, rect1.Top, sizeH.Width, sizeH.Height);
                RectangleF rect2 = new RectangleF(rectH.Left + rectH.Width, rect1.Top, size2.Width, size2.Height);

                // When line numbers are turned off, the prefix is not drawn, but its width is
                // still reserved in the layout, so the text keeps the same left position.
                if (Properties.Settings.Default.ShowLineNumbers)
                {
                    e.Graphics.DrawString(line_number, FontRegular, Brushes.Gray, rectNum);
                }
                e.Graphics.DrawString(line1, FontRegular, Brushes.Black, rect1);
                // The yellow fill is painted before the bold text. Reversing the order would cover
                // the match text.
                e.Graphics.FillRectangle(Brushes.Yellow, rectH);
                e.Graphics.DrawString(highlight1, FontBold, Brushes.Blue, rectH);
                e.Graphics.DrawString(line2, FontRegular, Brushes.Black, rect2);

                // The width includes the prefix even when the prefix is hidden. HorizontalExtent
                // only ever grows here, so one long row keeps the scroll range wide until it is
                // reset elsewhere.
                float lineWidth = rectNum.Width + rect1.Width + rectH.Width + rect2.Width;
                int lineWidthAsInt = (int)lineWidth;

                if (this.HorizontalExtent < lineWidthAsInt)
                {
                    this.HorizontalExtent = lineWidthAsInt;
                }
            }
        }

        private void CustomListbox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index < 0) return;

            // Every item is exactly one regular-font line tall, whatever its match contains.
            e.ItemHeight = FontRegular.Height;
        }
    }

    public class CustomListboxMultiline : ListBox
    {
        /// <summary>
        /// Same per-piece character cap as the single-line list, also applied to each plain context
        /// line.
        /// </summary>
        private const int MAX_CH = 500;

        /// <summary>
        /// Indexed by item index in both DrawItem and MeasureItem, so it must stay parallel to
        /// Items.
        /// </summary>
        public ArrayList SearchResultMatches = new ArrayList();
        
        private Font FontRegular = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        private Font FontBold = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);

        public CustomListboxMultiline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same owner-draw setup as the single-line list, plus a default control size of 120 by 95.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.Size = new System.Drawing.Size(120, 95);
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.CustomListboxMultiline_DrawItem);
            this.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.CustomListboxMultiline_MeasureItem);
            this.ResumeLayout(false);
        }

        private void CustomListboxMultiline_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            // With no matches loaded, only the background and the focus rectangle are painted.
            if (this.SearchResultMatches.Count == 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
            }
            else
            {
                e.DrawBackground();
                e.DrawFocusRectangle();

                SearchResultMatch match = (SearchResultMatch)SearchResultMatches[e.Index];

                // The context is split on "\n" only, so a "\r" before each newline stays at the
                // end of its line's text. Split with StringSplitOptions.None always returns at
                // least one element: an empty context gives one empty line.
                string[] lines = match.SearchResultContext.context.Split(new string[] { "\n" }, StringSplitOptions.None);

                int[] line_starts = null;
                if (lines.Length > 0)
                {
                    // line_starts holds the offset of each context line in the same coordinates as
                    // match.spos and match.epos. The first is context_spos, and each next one adds
                    // the previous line's length plus 1 for the removed "\n". For example,
                    // context_spos 100 with lines "abc" and "de" gives 100 and 104.
                    line_starts = new int[lines.Length];

                    line_starts[0] = match.SearchResultContext.context_spos;
                    for (int i = 1; i < line_starts.Length; i++)
                    {
                        line_starts[i] = line_starts[i - 1] + lines[i - 1].Length + 1;
                    }
                }

                if (lines.Length > 0)
                {
                    for (int i = 0; i <= lines.GetUpperBound(0); i++)
                    {
                        int current_line_number = match.SearchResultContext.context_line_start_number + i;

                        string line_number = "";

                        if (match.SearchResultFile.IsExcelDocument)
                        {
                            line_number = TranslateHelper.Translate("Sheet") + " : " + match.SearchResultExcelContext.Worksheet.ToString() + " - " + TranslateHelper.Translate("Cell") + " : " + OfficeSRHelper.CellIntToCellAlpha(match.SearchResultExcelContext.Col) + match.SearchResultExcelContext.Row.ToString();
                        }
                        else if (match.SearchResultFile.IsPDFDocument || match.SearchResultFile.IsWordDocument)
                        {
                            int page = match.PDFPage;
                            if (match.SearchResultFile.IsPDFDocument) page++;

                            if (match.SearchResultFile.IsWordDocument && match.SearchResultWordContext.IsHeader)
                            {
                                line_number = TranslateHelper.Translate("Header") + " : " + match.SearchResultWordContext.HeaderNumber.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + current_line_number.ToString() + " : ";
                            }
                            else if (match.SearchResultFile.IsWordDocument && match.SearchResultWordContext.IsFooter)
                            {
                                line_number = TranslateHelper.Translate("Footer") + " : " + match.SearchResultWordContext.HeaderNumber.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + current_line_number.ToString() + " : ";
                            }
                            else
                            {
                                line_number = TranslateHelper.Translate("Page") + " : " + page.ToString() + " - " + TranslateHelper.Translate("Line") + " : " + current_line_number.ToString() + " : ";
                            }
                        }
                        else
                        {
                            line_number = current_line_number.ToString() + " : ";
                        }

                        SizeF sizeNum = e.Graphics.MeasureString(line_number, FontRegular);

                        // Row i is placed i prefix-heights below the item top. The prefix
                        // rectangle keeps the full item height.
                        RectangleF rectNum = new RectangleF(e.Bounds.Left, (i) * sizeNum.Height + e.Bounds.Top, sizeNum.Width, e.Bounds.Height);

                        if (Properties.Settings.Default.ShowLineNumbers)
                        {
                            e.Graphics.DrawString(line_number, FontRegular, Brushes.Gray, rectNum);
                        }

                        // On the row whose number equals the match's line_number, the three pieces
                        // are cut from SearchResultContext.line, not from lines[i]. The slicing
                        // and clipping are the same as in the single-line list.
                        if (current_line_number == match.SearchResultContext.line_number)
                        {
                            string Line1 = "";
                            string Highlight1 = "";
                            string Line2 = "";

                            try { Line1 = match.SearchResultContext.line.Substring(0, match.SearchResultContext.line_spos); }
                            catch { }

                            try
                            {
                                if (match.SearchResultContext.line_spos + match.value.Length > match.SearchResultContext.line.Length)
                                {
                                    Highlight1 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_spos, match.SearchResultContext.line.Length - match.SearchResultContext.line_spos);
                                }
                                else
                                {
                                    Highlight1 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_spos, match.value.Length);
                                }
                            }
                            catch { }

                            try { Line2 = match.SearchResultContext.line.Substring(match.SearchResultContext.line_epos, match.SearchResultContext.line.Length - match.SearchResultContext.line_epos); }
                            catch { }

                            if (Line1.Length > MAX_CH) Line1 = Line1.Substring(0, MAX_CH);
                            if (Highlight1.Length > MAX_CH) Highlight1 = Highlight1.Substring(0, MAX_CH);
                            if (Line2.Length > MAX_CH) Line2 = Line2.Substring(0, MAX_CH);

                            SizeF size1 = e.Graphics.MeasureString(Line1, FontRegular);
                            SizeF sizeH = e.Graphics.MeasureString(Highlight1, FontBold);
                            SizeF size2 = e.Graphics.MeasureString(Line2, FontRegular);

                            RectangleF rect1 = new RectangleF(rectNum.Left + (rectNum.Width), rectNum.Top, size1.Width, size1.Height);
                            RectangleF rectH = new RectangleF(rect1.Left + rect1.Width, rect1.Top, sizeH.Width, sizeH.Height);
                            RectangleF rect2 = new RectangleF(rectH.Left + rectH.Width, rect1.Top, size2.Width, size2.Height);

                            e.Graphics.DrawString(Line1, FontRegular, Brushes.Black, rect1);
                            e.Graphics.FillRectangle(Brushes.Yellow, rectH);
                            e.Graphics.DrawString(Highlight1, FontBold, Brushes.Blue, rectH);
                            e.Graphics.DrawString(Line2, FontRegular, Brushes.Black, rect2);
                        }
                        else if (match.epos >= line_starts[i] && !(match.spos > line_starts[i]))
                        {
                            string Highlight2 = "";
                            string Line2 = "";

                            try
                            {
                                // If the match ends past this row, the whole row is highlighted.
                                // The Substring for the rest then throws and leaves Line2 as "".
                                if (match.epos > line_starts[i] + lines[i].Length)
                                {
                                    Highlight2 = lines[i];
                                }
                                else
                                {
                                    Highlight2 = lines[i].Substring(0, match.epos - line_starts[i]);
                                }
                            }
                            catch { }

                            try
                            {
                                Line2 = lines[i].Substring(match.epos - line_starts[i]);
                            }
                            catch { }

                            if (Highlight2.Length > MAX_CH) Highlight2 = Highlight2.Substring(0, MAX_CH);
                            if (Line2.Length > MAX_CH) Line2 = Line2.Substring(0, MAX_CH);

                            SizeF sizeH = e.Graphics.MeasureString(Highlight2, FontBold);
                            SizeF size2 = e.Graphics.MeasureString(Line2, FontRegular);

                            RectangleF rectH = new RectangleF(rectNum.Left + (rectNum.Width), rectNum.Top, sizeH.Width, sizeH.Height);
                            RectangleF rect2 = new RectangleF(rectH.Left + rectH.Width, rectNum.Top, size2.Width, size2.Height);

                            e.Graphics.FillRectangle(Brushes.Yellow, rectH);
                            e.Graphics.DrawString(Highlight2, FontBold, Brushes.Blue, rectH);
                            e.Graphics.DrawString(Line2, FontRegular, Brushes.Black, rect2);
                        }
                        else
                        {
                            // Rows outside the match are drawn plain, after the same truncation,
                            // to the right of the reserved prefix width.
                            if (lines[i].Length > MAX_CH) lines[i] = lines[i].Substring(0, MAX_CH);

                            SizeF size = e.Graphics.MeasureString(lines[i], FontRegular);
                            RectangleF rect = new RectangleF(rectNum.Left + (rectNum.Width), rectNum.Top, size.Width, size.Height);

                            e.Graphics.DrawString(lines[i], FontRegular, Brushes.Black, rect);
                        }
                    }
                }
            }
        }
        private void CustomListboxMultiline_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // A negative index means there is no item to measure.
            if (e.Index < 0) return;

            if (this.Items.Count > 0)
            {
                // Any failure, such as an index past the end of SearchResultMatches, is swallowed
                // and leaves the control's default item height.
                try
                {
                    SearchResultMatch match = (SearchResultMatch)SearchResultMatches[e.Index];

                    string[] lines = match.SearchResultContext.context.Split(new string[] { "\n" }, StringSplitOptions.None);

                    // The height is one regular-font line per context line plus 10 pixels. For 3
                    // lines with a font height of 13, that gives 3 × 13 + 10 = 49.
                    e.ItemHeight = FontRegular.Height * (lines.GetUpperBound(0) + 1) + 10;

                    float max_width = 0;

                    // The widest truncated context line raises HorizontalExtent. The prefix width
                    // is not included in this measurement.
                    for (int i = 0; i <= lines.GetUpperBound(0); i++)
                    {
                        if (lines[i].Length > MAX_CH) lines[i] = lines[i].Substring(0, MAX_CH);

                        SizeF size = e.Graphics.MeasureString(lines[i], FontRegular);
                        if (size.Width > max_width)
                        {
                            max_width = size.Width;
                        }
                    }

                    if (this.HorizontalExtent < (int)max_width)
                    {
                        this.HorizontalExtent = (int)max_width;
                    }
                }
                catch { }
            }
        }
    }
}
