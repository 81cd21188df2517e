/*
 * Prints the parameter file's notes as one left-aligned text section in regular style, under the
 * UserNotesReportHeading title and with no subtitle.
 */
using System.Collections.Generic;
using System.Drawing;
using FenveZa.Services.Printing.PrintSections;
using static FenveZa.Services.Printing.PrintSections.PrintSection;
using static FenveZa.Services.Printing.Strings.SR;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ParameterFileNotesChapter : PrintChapter
    {
        private readonly string _notes;

        public ParameterFileNotesChapter(string notes) : base(UserNotesReportHeading) => _notes = notes;

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            return new List<PrintSection> { new SingleTextLineSection(_notes, HorizontalAlignment.Left, 0, FontStyle.Regular) };
        }
    }
}
