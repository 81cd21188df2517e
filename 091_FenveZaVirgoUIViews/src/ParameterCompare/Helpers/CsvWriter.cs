/*
 * Builds delimiter-separated text one row at a time, quoting fields where needed, and keeps every
 * row it writes in an in-memory buffer. The constructors that take a path also write each row
 * straight to that file. Otherwise, SaveTo writes the whole buffer out in one go. The first row
 * sets the column count that later rows must match, and Close or Dispose releases the open file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Helpers
{
    class CsvWriter : IDisposable
    {
        private StreamWriter _file;
        private bool _writingToFile;
        private int _numColumns;
        private string _delimiter;

        public string Delimiter
        {
            get { return _delimiter; }
            // Null or empty input falls back to the culture list separator, so the Contains check
            // in WriteRow never gets an empty delimiter.
            set { _delimiter = string.IsNullOrEmpty(value) ? SystemDelimiter : value; }
        }

        public bool AlwaysQuoteFields { get; set; }

        public static string SystemDelimiter
        {
            get
            {
                var sysDelimiter = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;

                // If the current UI culture reports no list separator, a comma is used.
                return !string.IsNullOrEmpty(sysDelimiter) ? sysDelimiter : ",";
            }
        }

        readonly StringBuilder _fileContent = new StringBuilder();
        #region Constructors and init
        public CsvWriter()
        {
            Delimiter = SystemDelimiter;
        }

        public CsvWriter(string file) : this()
        {
            InternalOpenFile(file);
        }

        /// <summary>
        /// This constructor does not chain to this(), so it sets Delimiter itself before opening
        /// the file.
        /// </summary>
        public CsvWriter(string file, bool useTabDelimiter)
        {
            Delimiter = useTabDelimiter
                            ? "\t"
                            : SystemDelimiter;
            InternalOpenFile(file);
        }

        public CsvWriter(string file, string delimiter)
        {
            Delimiter = delimiter;
            InternalOpenFile(file);
        }
        #endregion

        #region Public API
        public void WriteRow(IEnumerable fields)
        {
            if (_writingToFile && _file == null)
            {
                throw new InvalidOperationException("CSV file not opened");
            }
                

            var row = new StringBuilder();

            int i = 0;
            foreach (var value in fields)
            {
                if (i > 0)
                    row.Append(_delimiter);

                // Null fields become empty strings, and any other value goes through its ToString.
                var stringValue = value == null ? "" : value.ToString();

                // Quotes fields that hold the delimiter, a double quote or a line break.
                if (AlwaysQuoteFields || stringValue.Contains(_delimiter) || stringValue.IndexOf('"') != -1
                    || stringValue.IndexOf('\n') != -1 || stringValue.IndexOf('\r') != -1)
                {
                    
                    // Embedded quotes are doubled, so a field He said "hi" is written as "He said
                    // ""hi""".
                    row.AppendFormat("\"{0}\"", stringValue.Replace("\"", "\"\""));
                }
                else
                {
                    row.Append(stringValue);
                }

                ++i;
            }

            // A first row with no fields leaves the count at 0, so the next row sets it instead.
            if (_numColumns == 0)
            {
                _numColumns = i;
            }
            else if (i != _numColumns)
            {
                throw new InvalidOperationException("Number of columns does not match first row.");
            }

            // After Close, rows go only to the buffer.
            if (_writingToFile)
            { 
                _file.WriteLine(row.ToString());
            }
            
            // The buffer keeps every row, even ones already sent to a file, so ToString and SaveTo
            // return them all.
            _fileContent.AppendLine(row.ToString());
        }

        public void WriteRow(params object[] fields)
        {
            // Copying into a list makes the call bind to the IEnumerable overload rather than to
            // this one again.
            var converter = new List<object>();
            converter.AddRange(fields);
            WriteRow(converter);
        }

        public void SaveTo(string file)
        {
            // Once Close has run, SaveTo works and writes the whole buffer again, including rows
            // already written to the earlier file.
            if (_writingToFile)
            {
                throw new InvalidOperationException("CsvWriter is already writing to file.");
            }
            // Create a stream writer instance
            using (var sw = new StreamWriter(file))
            {
                // Write line of text
                sw.Write(_fileContent.ToString());
            }
        }

        public void Close()
        {
            // Calling this a second time does nothing because the flag is cleared.
            if (_writingToFile)
            {
                _file.Dispose();
                _file = null;
                _writingToFile = false;
            }
        }

        public override string ToString()
        {
            return _fileContent.ToString();
        }
        #endregion

        public void Dispose()
        {
            Close();
        }

        #region Internal Workings

        void InternalOpenFile(string file)
        {
            // A StreamWriter opened on a path replaces any existing file.
            _file = new StreamWriter(file);
            _writingToFile = true;
        }

        #endregion
    }
}
