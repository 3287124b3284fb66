// A small stand-in for the LumenWorks CSV reader, which no registry serves here.
// It holds only what frmImport uses: the constructor, FieldCount, GetFieldHeaders,
// ReadNextRecord, the field indexer and Dispose.
namespace LumenWorks.Framework.IO.Csv
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Reads CSV records one at a time from a TextReader. Fields are split at the delimiter; a
    /// field that starts with the quote character (white space before it is skipped) runs to the
    /// matching quote and may hold delimiters and line breaks. Inside quotes a doubled quote, or
    /// the escape character before a quote, stands for one literal quote. Lines that start with
    /// the comment character and empty lines are skipped. Values are trimmed of white space as
    /// the trimming options say.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private const int BufferSize = 4096;

        private TextReader reader;
        private readonly bool hasHeaders;
        private readonly char delimiter;
        private readonly char quote;
        private readonly char escape;
        private readonly char comment;
        private readonly ValueTrimmingOptions trimmingOptions;

        private readonly char[] buffer = new char[BufferSize];
        private int bufferLength = 0;
        private int bufferPosition = 0;

        private bool initialized = false;
        private int fieldCount = 0;
        private string[] headers = new string[0];
        // Without headers the first record is read ahead to learn FieldCount, and kept here for
        // the first ReadNextRecord.
        private string[] pendingRecord = null;
        private string[] currentRecord = null;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            this.reader = reader;
            this.hasHeaders = hasHeaders;
            this.delimiter = delimiter;
            this.quote = quote;
            this.escape = escape;
            this.comment = comment;
            this.trimmingOptions = trimmingOptions;
        }

        /// <summary>
        /// The number of fields of the header row, or of the first record when there are no
        /// headers; 0 for an empty text.
        /// </summary>
        public int FieldCount
        {
            get
            {
                this.EnsureInitialized();
                return this.fieldCount;
            }
        }

        /// <summary>
        /// The field of the current record at the 0-based index. An index outside the record's
        /// fields throws ArgumentOutOfRangeException.
        /// </summary>
        public string this[int field]
        {
            get
            {
                this.CheckDisposed();
                if (this.currentRecord == null)
                {
                    throw new InvalidOperationException("There is no current record; call ReadNextRecord first.");
                }
                if ((field < 0) || (field >= this.currentRecord.Length))
                {
                    throw new ArgumentOutOfRangeException("field", field, "The current record has " + this.currentRecord.Length + " fields.");
                }
                return this.currentRecord[field];
            }
        }

        /// <summary>
        /// The header names when the reader was made with hasHeaders, else an empty array.
        /// </summary>
        public string[] GetFieldHeaders()
        {
            this.EnsureInitialized();
            return (string[])this.headers.Clone();
        }

        /// <summary>
        /// Moves to the next record; false at the end of the text.
        /// </summary>
        public bool ReadNextRecord()
        {
            this.EnsureInitialized();
            if (this.pendingRecord != null)
            {
                this.currentRecord = this.pendingRecord;
                this.pendingRecord = null;
            }
            else
            {
                this.currentRecord = this.ReadRecord();
            }
            return this.currentRecord != null;
        }

        /// <summary>
        /// Closes the underlying TextReader.
        /// </summary>
        public void Dispose()
        {
            if (this.reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
            this.currentRecord = null;
            this.pendingRecord = null;
        }

        private void CheckDisposed()
        {
            if (this.reader == null)
            {
                throw new ObjectDisposedException("CsvReader");
            }
        }

        private void EnsureInitialized()
        {
            this.CheckDisposed();
            if (this.initialized)
            {
                return;
            }
            this.initialized = true;
            string[] first = this.ReadRecord();
            if (first == null)
            {
                return;
            }
            this.fieldCount = first.Length;
            if (this.hasHeaders)
            {
                this.headers = first;
            }
            else
            {
                this.pendingRecord = first;
            }
        }

        /// <summary>
        /// Reads one record, skipping empty lines and comment lines before it; null at the end of
        /// the text.
        /// </summary>
        private string[] ReadRecord()
        {
            while (true)
            {
                int c = this.Peek();
                if (c == -1)
                {
                    return null;
                }
                if ((c == '\r') || (c == '\n'))
                {
                    this.ReadLineBreak();
                }
                else if (c == this.comment)
                {
                    this.SkipLine();
                }
                else
                {
                    break;
                }
            }
            List<string> fields = new List<string>();
            bool endOfRecord = false;
            while (!endOfRecord)
            {
                fields.Add(this.ReadField(out endOfRecord));
            }
            return fields.ToArray();
        }

        private string ReadField(out bool endOfRecord)
        {
            // Blanks before an opening quote do not belong to the field; before anything else
            // they start an unquoted value.
            StringBuilder value = new StringBuilder();
            int c = this.Peek();
            while ((c != -1) && this.IsBlank((char)c))
            {
                value.Append((char)this.Read());
                c = this.Peek();
            }
            if (c == this.quote)
            {
                this.Read();
                return this.ReadQuotedField(out endOfRecord);
            }
            value.Append(this.ReadToFieldEnd(out endOfRecord));
            return this.Trim(value.ToString(), ValueTrimmingOptions.UnquotedOnly);
        }

        private string ReadQuotedField(out bool endOfRecord)
        {
            StringBuilder value = new StringBuilder();
            while (true)
            {
                int c = this.Read();
                if (c == -1)
                {
                    // An unclosed quote takes the rest of the text.
                    endOfRecord = true;
                    return this.Trim(value.ToString(), ValueTrimmingOptions.QuotedOnly);
                }
                char ch = (char)c;
                if ((ch == this.escape) && (this.escape != this.quote) && (this.Peek() == this.quote))
                {
                    this.Read();
                    value.Append(this.quote);
                }
                else if (ch == this.quote)
                {
                    if (this.Peek() == this.quote)
                    {
                        this.Read();
                        value.Append(this.quote);
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    value.Append(ch);
                }
            }
            string result = this.Trim(value.ToString(), ValueTrimmingOptions.QuotedOnly);
            // Blanks between the closing quote and the delimiter are dropped; other text there is
            // kept after the quoted value as written.
            string rest = this.ReadToFieldEnd(out endOfRecord);
            if (rest.Trim(' ', '\t').Length > 0)
            {
                result += rest.TrimEnd(' ', '\t');
            }
            return result;
        }

        /// <summary>
        /// Reads up to the next delimiter, line break or the end of the text, and consumes the
        /// delimiter or line break.
        /// </summary>
        private string ReadToFieldEnd(out bool endOfRecord)
        {
            StringBuilder text = new StringBuilder();
            while (true)
            {
                int c = this.Peek();
                if (c == -1)
                {
                    endOfRecord = true;
                    break;
                }
                if (c == this.delimiter)
                {
                    this.Read();
                    endOfRecord = false;
                    break;
                }
                if ((c == '\r') || (c == '\n'))
                {
                    this.ReadLineBreak();
                    endOfRecord = true;
                    break;
                }
                text.Append((char)this.Read());
            }
            return text.ToString();
        }

        private string Trim(string value, ValueTrimmingOptions kind)
        {
            if ((this.trimmingOptions & kind) != 0)
            {
                return value.Trim();
            }
            return value;
        }

        private bool IsBlank(char ch)
        {
            return ((ch == ' ') || (ch == '\t')) && (ch != this.delimiter) && (ch != this.quote);
        }

        private void SkipLine()
        {
            while (true)
            {
                int c = this.Peek();
                if (c == -1)
                {
                    return;
                }
                if ((c == '\r') || (c == '\n'))
                {
                    this.ReadLineBreak();
                    return;
                }
                this.Read();
            }
        }

        /// <summary>
        /// Consumes one line break: \r\n, \n or \r.
        /// </summary>
        private void ReadLineBreak()
        {
            if ((this.Read() == '\r') && (this.Peek() == '\n'))
            {
                this.Read();
            }
        }

        private int Peek()
        {
            if (this.bufferPosition >= this.bufferLength)
            {
                this.bufferLength = this.reader.Read(this.buffer, 0, this.buffer.Length);
                this.bufferPosition = 0;
                if (this.bufferLength <= 0)
                {
                    this.bufferLength = 0;
                    return -1;
                }
            }
            return this.buffer[this.bufferPosition];
        }

        private int Read()
        {
            int c = this.Peek();
            if (c != -1)
            {
                this.bufferPosition++;
            }
            return c;
        }
    }
}
