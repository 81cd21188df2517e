/*
 * Prints each given paragraph as a left-aligned text line in regular style, followed by a blank
 * line.
 */
using System.Collections.Generic;
using System.Drawing;
using FenveZa.Services.Printing.PrintSections;
using static FenveZa.Services.Printing.PrintSections.PrintSection;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ParagraphsChapter : PrintChapter
    {
        private readonly string[] _paragraphs;

        public ParagraphsChapter(string title, string subtitle, string[] paragraphs) : base(title, subtitle) => _paragraphs = paragraphs;

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var sections = new List<PrintSection>();

            // A null paragraph array yields no sections, so the base chapter adds no detail block
            // at all.
            if (_paragraphs != null)
            {
                foreach (var paragraph in _paragraphs)
                {
                    var section = new SingleTextLineSection(paragraph, HorizontalAlignment.Left, 2, FontStyle.Regular);
                    sections.Add(section);
                    sections.Add(CreateBlankLineSection());
                }
            }

            return sections;
        }
    }
}
