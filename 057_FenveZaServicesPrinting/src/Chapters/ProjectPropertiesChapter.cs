/*
 * Prints the project properties as a two-column summary table, with one row for each property key
 * and its value.
 */
using System.Collections.Generic;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using static FenveZa.Services.Printing.Strings.SR;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ProjectPropertiesChapter : PrintChapter
    {
        private readonly PrintHeaderSettings _printHeader;

        public ProjectPropertiesChapter(PrintHeaderSettings printHeader) : base(Project_Details) => _printHeader = printHeader;

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var projectPropertiesSection = CreateProjectDetailsSection();
            return new PrintSection[] { projectPropertiesSection };
        }

        private PrintSection CreateProjectDetailsSection()
        {
            var headings = new List<string>();
            var values = new List<string>();

            // A null property collection gives an empty table.
            if (_printHeader.ProjectProperties != null)
            {
                foreach (var kvp in _printHeader.ProjectProperties)
                {
                    var heading = kvp.Key;
                    var value = kvp.Value;

                    // A property whose value is null or empty adds neither a heading nor a value,
                    // which keeps the two lists aligned.
                    if (!string.IsNullOrEmpty(value))
                    {
                        headings.Add(heading);
                        values.Add(value);
                    }
                }
            }

            return CreateSummaryTableSection(headings.ToArray(), values.ToArray());
        }
    }
}
