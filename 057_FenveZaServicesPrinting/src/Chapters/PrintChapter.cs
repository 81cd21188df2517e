/*
 * Base class for printable chapters. BuildChapter assembles Sections in this order: a blank line,
 * an optional numbered bold heading, an optional italic subtitle, then the subclass's detail
 * sections framed by blank lines. Sections stays null until BuildChapter is called. Each later
 * call rebuilds it and calls CreateDetailSections again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FenveZa.Services.Printing.PrintSections;

namespace FenveZa.Services.Printing.Chapters
{
    internal abstract class PrintChapter
    {
        public abstract IEnumerable<PrintSection> CreateDetailSections();

        protected PrintChapter(string title) => Title = title;

        protected PrintChapter(string title, string subtitle)
        {
            Title = title;
            Subtitle = subtitle;
        }

        public string Title { get; private set; }
        public string Subtitle { get; private set; }

        public List<PrintSection> Sections { get; private set; }
        public void BuildChapter(int chapterNumber)
        {
            Sections = new List<PrintSection>();
            Sections.Add(CreateBlankLineSection());

            // Only a null title leaves out the heading, while the subtitle is also skipped when it
            // is empty.
            if (Title != null)
            {
                Sections.Add(CreateChapterHeadingSection(chapterNumber, Title));
            }

            if (!string.IsNullOrEmpty(Subtitle))
            {
                Sections.Add(
                    new SingleTextLineSection(
                        Subtitle,
                        PrintSection.HorizontalAlignment.Left,
                        3,
                        FontStyle.Italic));
            }

            var detailSections = CreateDetailSections().ToArray();

            // When the subclass produces no detail sections, the surrounding blank lines are left
            // out too.
            if (detailSections.Any())
            {
                Sections.Add(CreateBlankLineSection());
                Sections.AddRange(detailSections);
                Sections.Add(CreateBlankLineSection());
            }
        }

        protected BlankLineSection CreateBlankLineSection()
        {
            return new BlankLineSection(1f);
        }

        protected TwoColumnTableSection CreateSummaryTableSection(string[] headings, string[] values)
        {
            return new TwoColumnTableSection(headings, values, 2);
        }

        private static SingleTextLineSection CreateChapterHeadingSection(int number, string text)
        {
            // The heading reads as number, dot, space and title, so chapter 3 titled Parameters
            // becomes "3. Parameters".
            return new SingleTextLineSection(number + ". " + text, PrintSection.HorizontalAlignment.Left, 4, FontStyle.Bold);
        }
    }
}
