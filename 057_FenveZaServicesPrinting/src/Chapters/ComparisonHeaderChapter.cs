/*
 * Builds the opening sections of a comparison printout. The compared source's name goes on a
 * regular line one point above the base font size. Only when hasDifferences is false do a blank
 * line and a bold no-differences line follow.
 */
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;
using System.Collections.Generic;
using System.Drawing;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ComparisonHeaderChapter : PrintChapter
    {
        private readonly string _compareSourceName;
        private readonly bool _hasDifferences;

        public ComparisonHeaderChapter(string title, string compareSourceName, bool hasDifferences)
            : base(title)
        {
            _compareSourceName = compareSourceName;
            _hasDifferences = hasDifferences;
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var sections = new List<PrintSection>();

            sections.Add(new SingleTextLineSection(_compareSourceName,
                PrintSection.HorizontalAlignment.Left, 1, FontStyle.Regular));

            // With differences present, the chapter ends after the name line.
            if (!_hasDifferences)
            {
                sections.Add(CreateBlankLineSection());
                sections.Add(new SingleTextLineSection(SR.No_Differences,
                PrintSection.HorizontalAlignment.Left, 1, FontStyle.Bold));
            }

            return sections;
        }
    }
}
