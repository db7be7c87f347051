/*
 * Parses delimited text into a DataTable whose columns are all strings. CsvReader.Parse pulls rows
 * one at a time from a CsvStream, which reads the TextReader in 4096-character blocks and splits
 * fields. Fields may be quoted, with a doubled quote standing for one quote, and lines may end in
 * CR, LF or CRLF. With headers set, the first row names the columns, blank or repeated names
 * becoming Column1, Column2 and so on. Columns are added whenever a row is wider. Empty input
 * returns null; a parse error is swallowed and the rows read so far are returned, and the reader
 * is closed either way.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;

namespace TA.Player
{
    public class CsvReader
    {
        public static DataTable Parse(TextReader stream, bool headers, char delimiter, string tableName)
        {
            DataTable dt = new DataTable(tableName);

            CsvStream s = new CsvStream(stream);
            try
            {
                string[] row = s.GetNextRow(delimiter);
                if (row == null) { stream.Close(); return null; }

                if (headers)
                {
                    foreach (string h in row)
                    {
                        // A blank or already used header gets a generated name, so every column is
                        // added and columns keep the header order.
                        if (!string.IsNullOrEmpty(h) && !dt.Columns.Contains(h))
                        {
                            dt.Columns.Add(h, typeof(string));
                        }
                        else
                            dt.Columns.Add(GetNextColumn(dt), typeof(string));
                    }
                    row = s.GetNextRow(delimiter);
                }
                while (row != null)
                {
                    // A row wider than the table adds generated columns until it fits.
                    while (row.Length > dt.Columns.Count)
                        dt.Columns.Add(GetNextColumn(dt), typeof(string));

                    // A row shorter than the table leaves the remaining columns null.
                    dt.Rows.Add((Object[])row);

                    row = s.GetNextRow(delimiter);
                }
            }
            catch { }
            s.ResetStream();
            if (stream != null)
                stream.Close();

            return dt;
        }

        /// <summary>
        /// Returns the first unused name from Column1 upward; if Column1 and Column2 exist,
        /// Column3.
        /// </summary>
        private static string GetNextColumn(DataTable dt)
        {
            int n = 1;
            string columnName;
            do
            {
                columnName = "Column" + n++;
            } while (dt.Columns.Contains(columnName));
            return columnName;
        }
    }

    public class CsvStream
    {
        private readonly TextReader _Stream;
        private bool _EndOfStream;
        private bool _EndOfLine;
        private readonly char[] _Buffer;

        /// <summary>
        /// Index of the next value.
        /// </summary>
        private int _BufferPosition;
        /// <summary>
        /// The length of the current buffer.
        /// </summary>
        private int _BufferLength;

        public CsvStream(TextReader s)
        {
            _Stream = s;
            _Buffer = new char[4096];
        }

        /// <summary>
        /// Collects fields until GetNextField returns null, which marks the end of a line or of the
        /// stream; it returns null only when no field at all was read.
        /// </summary>
        public string[] GetNextRow(char delimiter)
        {
            ArrayList columns = new ArrayList();
            while (true)
            {
                string nextField = GetNextField(delimiter);
                if (nextField == null)
                    if (columns.Count == 0)
                        return null;
                    else
                        return (string[])columns.ToArray(typeof(string));

                columns.Add(nextField);
            }
        }

        /// <summary>
        /// Parse a value and stops when it reaches the delimiter or a line break outside quotes
        /// </summary>
        private string GetNextField(char delimiter)
        {
            // The previous field ended at a line break; returning null once ends the row, and
            // clearing the flag lets the next call start a new row.
            if (_EndOfLine)
            {
                _EndOfLine = false;
                return null;
            }

            // ignoreSpace skips leading spaces until the first real character; insideValue marks
            // an opening quote; afterFirstQuote marks the closing quote, after which delimiters
            // and line breaks end the field again.
            bool ignoreSpace = true;
            bool insideValue = false;
            bool afterFirstQuote = false;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            while (true)
            {
                char c = GetNextChar(true);

                // At the end of the stream a pending field is returned; an empty last field is
                // dropped.
                if (_EndOfStream)
                {
                    if (sb.Length > 0)
                        return sb.ToString();
                    return null;
                }

                if (!insideValue || afterFirstQuote)
                    if (c == delimiter)
                        return sb.ToString();

                if ((c == '\r' || c == '\n') && (!insideValue || afterFirstQuote))
                {
                    _EndOfLine = true;
                    if (c == '\r')
                    {
                        // A peek after CR consumes a following LF, so CRLF counts as one line end.
                        if (GetNextChar(false) == '\n')
                            GetNextChar(true);
                    }
                    return sb.ToString();
                }
                else if (ignoreSpace && c == ' ') { }
                else if (ignoreSpace && c == '"') { insideValue = true; ignoreSpace = false; }
                else if (ignoreSpace) { ignoreSpace = false; sb.Append(c); }
                else if (c == '\"')
                {
                    if (insideValue)
                    {
                        // Inside quotes a doubled quote adds one quote and closes nothing; "a""b"
                        // gives a"b.
                        if (GetNextChar(false) == '\"') { sb.Append(GetNextChar(true)); }
                        else afterFirstQuote = true;
                    }
                    else
                        sb.Append(c);
                }
                else
                    sb.Append(c);
            }
        }

        /// <summary>
        /// Retrieve the next character and updates _EndOfStream.
        /// </summary>
        /// <param name="get">Whether to increment the pointer index.</param>
        /// <returns>Next character of stream.</returns>
        private char GetNextChar(bool get)
        {
            // When the buffer is used up the next block is read; a read of zero characters means
            // the end of the stream.
            if (_BufferPosition >= _BufferLength)
            {
                _BufferLength = _Stream.ReadBlock(_Buffer, 0, _Buffer.Length);
                if (_BufferLength == 0)
                {
                    _EndOfStream = true;
                    return '\0';
                }
                _BufferPosition = 0;
            }
            // With get false this only peeks and does not move past the character.
            if (!get)
                return _Buffer[_BufferPosition];
            else
                return _Buffer[_BufferPosition++];
        }

        /// <summary>
        /// Closes the reader; Parse closes the same reader again after this.
        /// </summary>
        public void ResetStream()
        {
            if (_Stream != null)
                _Stream.Close();
        }
    }
}
