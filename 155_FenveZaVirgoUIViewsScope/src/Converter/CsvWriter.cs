using System.Linq;
using System.Text;

namespace FenveZa.Virgo.UI.Views.Scope.Converter
{
    /// <summary>
    /// Builds CSV text row by row; fields holding the delimiter, a quote or a line break are quoted.
    /// </summary>
    public class CsvWriter
    {
        private const string Delimiter = ",";

        private readonly StringBuilder _content = new StringBuilder();

        /// <summary>
        /// Gets the CSV text written so far.
        /// </summary>
        public string FileContent => _content.ToString();

        public void WriteRow(CsvDataRow row)
        {
            _content.AppendLine(string.Join(Delimiter, row.Select(Quote)));
        }

        public void Clear()
        {
            _content.Clear();
        }

        private static string Quote(string field)
        {
            field = field ?? string.Empty;
            return field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0
                ? "\"" + field.Replace("\"", "\"\"") + "\""
                : field;
        }
    }
}
