// A plain stand-in for Word, Excel and PowerPoint, used on machines without Office (Mono on Linux
// has no COM). clsModule makes "Word.Application", "Excel.Application" and "PowerPoint.Application"
// with Interaction.CreateObject, which there finds the classes below by their ProgId; on Windows it
// activates the real Office and this assembly plays no part.
// It holds only what the program calls through InvokeMember (CommandLineHelper, ReplaceHelper,
// OfficeSRHelper), numbered from 1 as Office numbers, and reads and writes documents as plain text:
//   Word:       the document is its text, one section with no headers or footers; a form feed
//               starts a new page.
//   Excel:      each form-feed-separated block is a worksheet of tab-separated cells, a row a line.
//   PowerPoint: each form-feed-separated block is a slide, and its blank-line-separated
//               paragraphs are its shapes.
// Line breaks are handed out as "\r", as Office does, and written back as the file had them.
// Members that the program calls with BindingFlags.Static (Visible, Activate, Save) are static,
// since reflection binds nothing else with those flags.
namespace OfficeStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The file behind a document: read with its encoding (UTF-8 unless a byte-order mark says
    /// otherwise) and line break remembered, and written back with them.
    /// </summary>
    internal class TextFile
    {
        public string Path;
        private Encoding encoding;
        private string newLine;

        public TextFile(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// The file's text with every line break made "\r".
        /// </summary>
        public string Read()
        {
            using (StreamReader reader = new StreamReader(this.Path, new UTF8Encoding(false), true))
            {
                string text = reader.ReadToEnd();
                this.encoding = reader.CurrentEncoding;
                this.newLine = text.Contains("\r\n") ? "\r\n" : (text.Contains("\r") ? "\r" : "\n");
                return text.Replace("\r\n", "\r").Replace("\n", "\r");
            }
        }

        public void Write(string path, string text)
        {
            File.WriteAllText(path, text.Replace("\r", this.newLine), this.encoding);
        }

        /// <summary>
        /// A form-feed-separated block without the line breaks around it, which are kept in
        /// before and after so that the block is written back as it was.
        /// </summary>
        public static string Body(string block, out string before, out string after)
        {
            string body = block.Trim('\r');
            before = block.Substring(0, block.Length - block.TrimStart('\r').Length);
            after = body.Length == 0 ? "" : block.Substring(block.TrimEnd('\r').Length);
            return body;
        }
    }

    /// <summary>
    /// A collection the program only counts: sections, paragraphs, headers, footers, slides,
    /// shapes, and the rows and columns of a used range.
    /// </summary>
    public class Collection
    {
        private readonly int count;

        internal Collection(int count)
        {
            this.count = count;
        }

        public int Count
        {
            get { return this.count; }
        }
    }

    #region Word

    [ProgId("Word.Application")]
    public class WordApplication
    {
        public static bool Visible { get; set; }

        public Documents Documents
        {
            get { return new Documents(); }
        }
    }

    public class Documents
    {
        public Document Open(string fileName)
        {
            return new Document(fileName);
        }
    }

    public class Document
    {
        private readonly TextFile file;
        internal string Text;

        internal Document(string fileName)
        {
            this.file = new TextFile(fileName);
            this.Text = this.file.Read();
        }

        public Collection Sections()
        {
            return new Collection(1);
        }

        public Section Sections(int index)
        {
            return new Section();
        }

        /// <summary>
        /// The search reads the whole Content as one part, so its body matches carry no paragraph
        /// number (-1) and their positions count from the start of the text; the replace passes
        /// that number to Paragraphs(n). The body is therefore one paragraph, the whole text.
        /// </summary>
        public Collection Paragraphs()
        {
            return new Collection(1);
        }

        public Paragraph Paragraphs(int index)
        {
            return new Paragraph(this);
        }

        public Range Content
        {
            get { return new Range(this, 0, this.Text.Length); }
        }

        /// <summary>
        /// Start and End are 0-based character positions, as in Word.
        /// </summary>
        public Range Range(int start, int end)
        {
            return new Range(this, start, end);
        }

        public void Activate()
        {
        }

        public void SaveAs2(string fileName)
        {
            this.file.Write(fileName, this.Text);
            this.file.Path = fileName;
        }

        /// <summary>
        /// The format (17 for a .pdf) is not rebuilt: the text is written as it is.
        /// </summary>
        public void SaveAs2(string fileName, int fileFormat)
        {
            this.SaveAs2(fileName);
        }

        public void Close()
        {
        }

        public void Close(bool saveChanges)
        {
            if (saveChanges)
            {
                this.SaveAs2(this.file.Path);
            }
        }
    }

    public class Section
    {
        public Collection Headers
        {
            get { return new Collection(0); }
        }

        public Collection Footers
        {
            get { return new Collection(0); }
        }
    }

    public class Paragraph
    {
        private readonly Document document;

        internal Paragraph(Document document)
        {
            this.document = document;
        }

        public Range Range
        {
            get { return this.document.Content; }
        }
    }

    /// <summary>
    /// A stretch of the document. As in Word, a Start past End moves End with it, an End before
    /// Start moves Start with it, and setting Text replaces the stretch and spans the new text.
    /// </summary>
    public class Range
    {
        private const int wdActiveEndPageNumber = 3;
        private readonly Document document;
        private int start;
        private int end;

        internal Range(Document document, int start, int end)
        {
            this.document = document;
            this.Start = start;
            this.End = end;
        }

        public int Start
        {
            get { return this.start; }
            set
            {
                this.start = Math.Max(0, Math.Min(value, this.document.Text.Length));
                this.end = Math.Max(this.start, this.end);
            }
        }

        public int End
        {
            get { return this.end; }
            set
            {
                this.end = Math.Max(0, Math.Min(value, this.document.Text.Length));
                this.start = Math.Min(this.start, this.end);
            }
        }

        public string Text
        {
            get
            {
                this.Fit();
                return this.document.Text.Substring(this.start, this.end - this.start);
            }
            set
            {
                this.Fit();
                this.document.Text = this.document.Text.Substring(0, this.start) + value + this.document.Text.Substring(this.end);
                this.end = this.start + value.Length;
            }
        }

        /// <summary>
        /// Moves Start by count characters (unit 1, wdCharacter, the only unit the program uses).
        /// </summary>
        public int MoveStart(int unit, int count)
        {
            int old = this.start;
            this.Start = this.start + count;
            return this.start - old;
        }

        /// <summary>
        /// wdActiveEndPageNumber: the 1-based page of the range's end, one more than the form
        /// feeds before it.
        /// </summary>
        public int Information(int type)
        {
            if (type != wdActiveEndPageNumber)
            {
                throw new ArgumentException("Only wdActiveEndPageNumber (3) is stood in for.", "type");
            }
            this.Fit();
            int page = 1;
            for (int i = 0; i < this.end; i++)
            {
                if (this.document.Text[i] == '\f')
                {
                    page++;
                }
            }
            return page;
        }

        // Another range may have shortened the text since this one was set.
        private void Fit()
        {
            this.start = Math.Min(this.start, this.document.Text.Length);
            this.end = Math.Max(this.start, Math.Min(this.end, this.document.Text.Length));
        }
    }

    #endregion

    #region Excel

    [ProgId("Excel.Application")]
    public class ExcelApplication
    {
        public static bool Visible { get; set; }

        public Workbooks Workbooks
        {
            get { return new Workbooks(); }
        }
    }

    public class Workbooks
    {
        public Workbook Open(string fileName)
        {
            return new Workbook(fileName);
        }

        /// <summary>
        /// The search passes Missing.Value for UpdateLinks and false for ReadOnly; neither changes
        /// anything here.
        /// </summary>
        public Workbook Open(string fileName, object updateLinks = null, object readOnly = null)
        {
            return new Workbook(fileName);
        }
    }

    public class Workbook
    {
        private static readonly List<Workbook> opened = new List<Workbook>();
        private readonly TextFile file;
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Workbook(string fileName)
        {
            this.file = new TextFile(fileName);
            foreach (string block in this.file.Read().Split('\f'))
            {
                this.sheets.Add(new Worksheet(block));
            }
            opened.Add(this);
        }

        /// <summary>
        /// The search asks the Worksheets collection's type for Worksheets(i) and calls it on the
        /// workbook, so the workbook is its own Worksheets collection.
        /// </summary>
        public Workbook Worksheets()
        {
            return this;
        }

        public Worksheet Worksheets(int index)
        {
            return this.sheets[index - 1];
        }

        public int Count
        {
            get { return this.sheets.Count; }
        }

        /// <summary>
        /// Called with BindingFlags.Static, so it cannot know its workbook: it writes every
        /// workbook that is open (the replace has one open at a time).
        /// </summary>
        public static void Save()
        {
            foreach (Workbook workbook in opened)
            {
                List<string> blocks = new List<string>();
                foreach (Worksheet sheet in workbook.sheets)
                {
                    blocks.Add(sheet.ToText());
                }
                workbook.file.Write(workbook.file.Path, string.Join("\f", blocks));
            }
        }

        public void Close()
        {
            opened.Remove(this);
        }
    }

    public class Worksheet
    {
        internal readonly List<List<string>> Rows = new List<List<string>>();
        private readonly string before;
        private readonly string after;

        internal Worksheet(string block)
        {
            string body = TextFile.Body(block, out this.before, out this.after);
            if (body.Length > 0)
            {
                foreach (string row in body.Split('\r'))
                {
                    this.Rows.Add(new List<string>(row.Split('\t')));
                }
            }
        }

        /// <summary>
        /// From A1 to the last row and the widest row's last column.
        /// </summary>
        public UsedRange UsedRange
        {
            get
            {
                int columns = 0;
                foreach (List<string> row in this.Rows)
                {
                    columns = Math.Max(columns, row.Count);
                }
                return new UsedRange(this.Rows.Count, columns);
            }
        }

        public Cell Cells(int row, int column)
        {
            return new Cell(this, row, column);
        }

        internal string ToText()
        {
            List<string> lines = new List<string>();
            foreach (List<string> row in this.Rows)
            {
                lines.Add(string.Join("\t", row));
            }
            return this.before + string.Join("\r", lines) + this.after;
        }
    }

    public class UsedRange
    {
        private readonly int rows;
        private readonly int columns;

        internal UsedRange(int rows, int columns)
        {
            this.rows = rows;
            this.columns = columns;
        }

        public int Row
        {
            get { return 1; }
        }

        public int Column
        {
            get { return 1; }
        }

        public Collection Rows
        {
            get { return new Collection(this.rows); }
        }

        public Collection Columns
        {
            get { return new Collection(this.columns); }
        }
    }

    /// <summary>
    /// One cell; its text is its FormulaR1C1. A cell outside the sheet's text is empty, and
    /// writing it adds the rows and cells up to it.
    /// </summary>
    public class Cell
    {
        private readonly Worksheet sheet;
        private readonly int row;
        private readonly int column;

        internal Cell(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public string FormulaR1C1
        {
            get
            {
                if (this.row <= this.sheet.Rows.Count && this.column <= this.sheet.Rows[this.row - 1].Count)
                {
                    return this.sheet.Rows[this.row - 1][this.column - 1];
                }
                return "";
            }
            set
            {
                while (this.sheet.Rows.Count < this.row)
                {
                    this.sheet.Rows.Add(new List<string>());
                }
                List<string> cells = this.sheet.Rows[this.row - 1];
                while (cells.Count < this.column)
                {
                    cells.Add("");
                }
                cells[this.column - 1] = value;
            }
        }
    }

    #endregion

    #region PowerPoint

    [ProgId("PowerPoint.Application")]
    public class PowerPointApplication
    {
        public static bool Visible { get; set; }

        public static void Activate()
        {
        }

        public Presentations Presentations
        {
            get { return new Presentations(); }
        }
    }

    public class Presentations
    {
        public Presentation Open(string fileName)
        {
            return new Presentation(fileName);
        }

        /// <summary>
        /// The replace passes ReadOnly, Untitled and WithWindow as 0 (msoFalse); they change
        /// nothing here.
        /// </summary>
        public Presentation Open(string fileName, int readOnly, int untitled, int withWindow)
        {
            return new Presentation(fileName);
        }
    }

    public class Presentation
    {
        private static readonly List<Presentation> opened = new List<Presentation>();
        private readonly TextFile file;
        private readonly List<Slide> slides = new List<Slide>();

        internal Presentation(string fileName)
        {
            this.file = new TextFile(fileName);
            foreach (string block in this.file.Read().Split('\f'))
            {
                this.slides.Add(new Slide(block));
            }
            opened.Add(this);
        }

        public Collection Slides()
        {
            return new Collection(this.slides.Count);
        }

        public Slide Slides(int index)
        {
            return this.slides[index - 1];
        }

        /// <summary>
        /// Called with BindingFlags.Static, so it cannot know its presentation: it writes every
        /// presentation that is open (the replace has one open at a time).
        /// </summary>
        public static void Save()
        {
            foreach (Presentation presentation in opened)
            {
                List<string> blocks = new List<string>();
                foreach (Slide slide in presentation.slides)
                {
                    blocks.Add(slide.ToText());
                }
                presentation.file.Write(presentation.file.Path, string.Join("\f", blocks));
            }
        }

        public void Close()
        {
            opened.Remove(this);
        }
    }

    public class Slide
    {
        // Shape texts at the even places, and between them the blank lines that part them, kept
        // as they were.
        internal readonly List<string> Parts = new List<string>();
        private readonly string before;
        private readonly string after;

        internal Slide(string block)
        {
            string body = TextFile.Body(block, out this.before, out this.after);
            if (body.Length > 0)
            {
                this.Parts.AddRange(Regex.Split(body, "(\r(?:[ \t]*\r)+)"));
            }
        }

        public Collection Shapes()
        {
            return new Collection((this.Parts.Count + 1) / 2);
        }

        public Shape Shapes(int index)
        {
            if (index < 1 || 2 * (index - 1) >= this.Parts.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return new Shape(this, 2 * (index - 1));
        }

        internal string ToText()
        {
            return this.before + string.Concat(this.Parts) + this.after;
        }
    }

    /// <summary>
    /// Every shape has a text frame (HasTextFrame is msoTrue, -1).
    /// </summary>
    public class Shape
    {
        private readonly Slide slide;
        private readonly int part;

        internal Shape(Slide slide, int part)
        {
            this.slide = slide;
            this.part = part;
        }

        public int HasTextFrame
        {
            get { return -1; }
        }

        public TextFrame TextFrame
        {
            get { return new TextFrame(this.slide, this.part); }
        }
    }

    public class TextFrame
    {
        private readonly Slide slide;
        private readonly int part;

        internal TextFrame(Slide slide, int part)
        {
            this.slide = slide;
            this.part = part;
        }

        /// <summary>
        /// msoTrue (-1) when the shape has text, else msoFalse (0).
        /// </summary>
        public int HasText
        {
            get { return this.slide.Parts[this.part].Length > 0 ? -1 : 0; }
        }

        public TextRange TextRange
        {
            get { return new TextRange(this.slide, this.part, 0, -1); }
        }
    }

    /// <summary>
    /// A shape's text, or with Characters a stretch of it.
    /// </summary>
    public class TextRange
    {
        private readonly Slide slide;
        private readonly int part;
        private readonly int start;
        private readonly int length;

        // start is 0-based; a length of -1 runs to the end of the text.
        internal TextRange(Slide slide, int part, int start, int length)
        {
            this.slide = slide;
            this.part = part;
            this.start = start;
            this.length = length;
        }

        public string Text
        {
            get
            {
                int s, l;
                this.Bounds(out s, out l);
                return this.slide.Parts[this.part].Substring(s, l);
            }
            set
            {
                int s, l;
                this.Bounds(out s, out l);
                string text = this.slide.Parts[this.part];
                this.slide.Parts[this.part] = text.Substring(0, s) + value + text.Substring(s + l);
            }
        }

        /// <summary>
        /// length characters from the 1-based start; a length of 0 is the point before start.
        /// </summary>
        public TextRange Characters(int start, int length)
        {
            return new TextRange(this.slide, this.part, this.start + start - 1, length);
        }

        private void Bounds(out int s, out int l)
        {
            int textLength = this.slide.Parts[this.part].Length;
            s = Math.Max(0, Math.Min(this.start, textLength));
            l = this.length < 0 ? textLength - s : Math.Min(this.length, textLength - s);
        }
    }

    #endregion
}
