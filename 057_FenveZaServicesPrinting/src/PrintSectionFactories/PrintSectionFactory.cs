/*
 * Shared base for the section factories: turns an ordered chapter list into one flat list of print
 * sections.
 */
namespace FenveZa.Services.Printing.PrintSectionFactories
{
    using System.Collections.Generic;

    using FenveZa.Services.Printing.Chapters;
    using FenveZa.Services.Printing.PrintSections;

    internal abstract class PrintSectionFactory
    {
        protected List<PrintSection> ConvertChaptersToSections(List<PrintChapter> chapters)
        {
            var printSections = new List<PrintSection>();

            for (int i = 0; i < chapters.Count; i++)
            {
                PrintChapter chapter = chapters[i];
                // Numbers chapters by list position from 1, so index 2 becomes chapter 3; each
                // chapter is built before its Sections are read.
                chapter.BuildChapter(i + 1);
                printSections.AddRange(chapter.Sections);
            }

            return printSections;
        }
    }
}
