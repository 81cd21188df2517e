using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FenveZa.Common.Utils.IO
{
    /// <summary>
    /// Generic class to create CSV files.
    /// </summary>
    public class CsvWriter : IDisposable
    {
        /// <summary>
        /// Null when the writer only buffers. The file and stream constructors set it.
        /// </summary>
        private StreamWriter _file;
        private bool _writingToFile;

        private int _numColumns;
        private string _delimiter;

        public string Delimiter
        {
            get
            {
                return _delimiter;
            }
            set
            {
                // Null or empty falls back to SystemDelimiter, so the delimiter is never empty.
                _delimiter = string.IsNullOrEmpty(value) ? SystemDelimiter : value;
            }
        }

        public bool AlwaysQuoteFields
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Delimiter for the OS's default locale.
        /// </summary>
        public static string SystemDelimiter
        {
            get
            {
                // Follows the UI culture, e.g. ";" under de-DE. Falls back to "," when the culture
                // gives none.
                string value = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
                return (string.IsNullOrEmpty(value)) ? "," : value;
            }
        }

        /// <summary>
        /// Every row is kept here in both modes, so ToString and SaveTo see the whole CSV and
        /// memory grows with the output.
        /// </summary>
        private readonly StringBuilder _fileContent = new StringBuilder();

        /// <summary>
        /// Default constructor - does not start writing a file.
        /// </summary>
        public CsvWriter()
        {
            Delimiter = SystemDelimiter;
        }

        /// <summary>
        /// Constructor that opens file and starts writing CSV.
        /// </summary>
        /// <param name="file">The file to open.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(string file) : this()
        {
            // A StreamWriter on a path creates or overwrites the file and writes UTF-8.
            InternalOpenFile(file);
        }

        /// <summary>
        /// Constructor that opens given stream and starts writing CSV.
        /// </summary>
        /// <param name="stream">The stream to use.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(Stream stream) : this()
        {
            // Close or Dispose disposes the StreamWriter, which also closes the caller's stream.
            InternalOpenStream(stream);
        }

        /// <summary>
        /// Constructor that opens file and starts writing CSV.
        /// </summary>
        /// <param name="file">The file to open.</param>
        /// <param name="useTabDelimiter">If true use TAB as delimiter, if false use the system delimiter.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(string file, bool useTabDelimiter)
            : this(file, useTabDelimiter ? "\t" : SystemDelimiter)
        {
        }

        /// <summary>
        /// Constructor that opens given stream and starts writing CSV.
        /// </summary>
        /// <param name="stream">The stream to open.</param>
        /// <param name="useTabDelimiter">If true use TAB as delimiter, if false use the system delimiter.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(Stream stream, bool useTabDelimiter)
            : this(stream, useTabDelimiter ? "\t" : SystemDelimiter)
        {
        }

        /// <summary>
        /// Constructor that opens file and starts writing CSV.
        /// </summary>
        /// <param name="file">The file to open.</param>
        /// <param name="delimiter">Delimiter to use.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(string file, string delimiter)
            : this()
        {
            Delimiter = delimiter;
            InternalOpenFile(file);
        }

        /// <summary>
        /// Constructor that opens given stream and starts writing CSV.
        /// </summary>
        /// <param name="stream">The stream to use.</param>
        /// <param name="delimiter">The delimiter to use.</param>
        /// <remarks>File usage starts immediatelly, not waiting for Finish() to be called.</remarks>
        public CsvWriter(Stream stream, string delimiter)
            : this()
        {
            Delimiter = delimiter;
            InternalOpenStream(stream);
        }

        /// <summary>
        /// Writes the fields of a IEnumerable.
        /// </summary>
        public void WriteRow(IEnumerable fields)
        {
            if (_writingToFile && _file == null)
                throw new InvalidOperationException("CSV file not opened");
            var fieldsBuilder = new StringBuilder();
            int numFields = 0;
            foreach (var field in fields)
            {
                if (numFields > 0)
                    fieldsBuilder.Append(_delimiter);
                // A null field becomes an empty field.
                string stringField = (field != null) ? field.ToString() : "";
                // Quotes fields that contain the delimiter, a double quote or a line break, and
                // doubles inner quotes: He said "hi" becomes "He said ""hi""".
                if (AlwaysQuoteFields || stringField.Contains(_delimiter) || stringField.IndexOf('"') != -1
                    || stringField.IndexOf('\n') != -1 || stringField.IndexOf('\r') != -1)
                    fieldsBuilder.AppendFormat("\"{0}\"", stringField.Replace("\"", "\"\""));
                else
                    fieldsBuilder.Append(stringField);
                ++numFields;
            }
            // The first row fixes the column count. A later mismatch throws before anything is
            // written, so the rejected row is never emitted. A first row with no fields leaves the
            // count at 0, and the next row sets it.
            if (_numColumns == 0)
                _numColumns = numFields;
            else if (numFields != _numColumns)
                throw new InvalidOperationException("Number of columns does not match first row.");
            // Rows go to the open file at once and are also buffered.
            if (_writingToFile)
                _file.WriteLine(fieldsBuilder.ToString());
            _fileContent.AppendLine(fieldsBuilder.ToString());
        }

        /// <summary>
        /// Writes the items passed to it to the file.
        /// </summary>
        /// <param name="fields">The items to write to the file.</param>
        public void WriteRow(params object[] fields)
        {
            // A single string argument binds to WriteRow(IEnumerable) instead and becomes one
            // field per character.
            var passedFields = new List<object>();
            passedFields.AddRange(fields);
            WriteRow(passedFields);
        }

        /// <summary>
        /// Save the current CSV to file.
        /// </summary>
        /// <param name="file">File to store to.</param>
        /// <remarks>File is overwritten without any warning.</remarks>
        public void SaveTo(string file)
        {
            // Allowed only when no file is open, which includes after Close. All buffered rows are
            // then written and the file is overwritten.
            if (_writingToFile)
                throw new InvalidOperationException("CsvWriter is already writing to file.");
            using (var fileWriter = new StreamWriter(file))
            {
                fileWriter.Write(_fileContent.ToString());
            }
        }

        /// <summary>
        /// Close the opened file.
        /// </summary>
        /// <remarks>Only needed if using the CsvWriter to write to an opened file.</remarks>
        public void Close()
        {
            // Repeated calls do nothing. After closing, WriteRow only buffers.
            if (_writingToFile)
            {
                _file.Dispose();
                _file = null;
                _writingToFile = false;
            }
        }

        /// <summary>
        /// Returns every row written so far, in either mode.
        /// </summary>
        public override string ToString()
        {
            return _fileContent.ToString();
        }

        /// <summary>
        /// Dispose of the class.
        /// </summary>
        /// <remarks>Same as Close()</remarks>
        public void Dispose()
        {
            Close();
        }

        private void InternalOpenFile(string file)
        {
            _file = new StreamWriter(file);
            _writingToFile = true;
        }

        private void InternalOpenStream(Stream stream)
        {
            _file = new StreamWriter(stream);
            _writingToFile = true;
        }
    }
}
