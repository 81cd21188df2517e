/*
 * Builds the print sections for a drive summary from four chapters in a fixed order: project
 * properties, drive properties, the basic motor map and option modules. The shared base conversion
 * numbers them 1 to 4.
 */
using System.Collections.Generic;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.Chapters;
using FenveZa.Services.Printing.PrintSections;

namespace FenveZa.Services.Printing.PrintSectionFactories
{
    internal class DriveSummarySectionFactory : PrintSectionFactory
    {
        public List<PrintSection> CreatePrintSections(DrivePrintHeaderSettings drivePrintHeader)
        {
            var chapters = new List<PrintChapter>();

            chapters.Add(new ProjectPropertiesChapter(drivePrintHeader));

            chapters.Add(new DrivePropertiesChapter(drivePrintHeader));

            // The motor map and option module chapters take only the header's Device, not the
            // whole header settings.
            chapters.Add(new BasicMotorMapChapter(drivePrintHeader.Device));

            chapters.Add(new OptionModulesChapter(drivePrintHeader.Device));

            return ConvertChaptersToSections(chapters);
        }
    }
}
