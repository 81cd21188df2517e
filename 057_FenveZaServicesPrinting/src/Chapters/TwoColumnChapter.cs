/*
 * Prints two string arrays supplied by the caller as one two-column summary table. The first array
 * gives the headings and the second gives the values, paired by index.
 */
using System.Collections.Generic;
using FenveZa.Services.Printing.PrintSections;

namespace FenveZa.Services.Printing.Chapters
{
    internal class TwoColumnChapter : PrintChapter
    {
        private readonly string[] _column1Values;
        private readonly string[] _column2Values;

        public TwoColumnChapter(string title, string[] column1Values, string[] column2Values) : base(title)
        {
            _column1Values = column1Values;
            _column2Values = column2Values;
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var summaryTableSection = CreateSummaryTableSection(_column1Values, _column2Values);
            return new PrintSection[] { summaryTableSection };
        }
    }
}
