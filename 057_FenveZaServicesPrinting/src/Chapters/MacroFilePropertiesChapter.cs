/*
 * Builds a macro-file chapter holding a one-row two-column table that shows the parameter file's
 * full path.
 */
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;
using System.Collections.Generic;

namespace FenveZa.Services.Printing.Chapters
{
    internal class MacroFilePropertiesChapter : PrintChapter
    {
        private readonly FilePrintHeaderSettings _filePrintHeader;

        public MacroFilePropertiesChapter(FilePrintHeaderSettings filePrintHeader)
            : base(SR.Macro_File)
        {
            _filePrintHeader = filePrintHeader;
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var driveDetailSection = CreatePropertiesSection();

            return new[] { driveDetailSection };
        }

        private TwoColumnTableSection CreatePropertiesSection()
        {
            var titles = new List<string>();
            var values = new List<string>();

            titles.Add(SR.FilePath);
            // A null FullPath is replaced with an empty string, so the value array never holds
            // null.
            values.Add(_filePrintHeader.ParameterFile.FullPath ?? "");

            return CreateSummaryTableSection(titles.ToArray(), values.ToArray());
        }
    }
}
