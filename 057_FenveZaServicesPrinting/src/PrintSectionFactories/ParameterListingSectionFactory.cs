/*
 * Builds parameter listing print sections. They hold project and drive property chapters, then one
 * parameter values chapter listing the DriveParameter of every item, numbered 1 to 3.
 */
namespace FenveZa.Services.Printing.PrintSectionFactories
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using FenveZa.Services.Print;
    using FenveZa.Services.Printing.Chapters;
    using FenveZa.Services.Printing.PrintSections;
    using FenveZa.Services.Printing.Strings;

    internal class ParameterListingSectionFactory : PrintSectionFactory
    {
        public List<PrintSection> CreatePrintSections(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterListingsCompareType compareType)
        {
            // Select is deferred, so each item's DriveParameter is read only when the chapter
            // enumerates the sequence.
            var chapters = new List<PrintChapter> { new ProjectPropertiesChapter(drivePrintHeader), new DrivePropertiesChapter(drivePrintHeader),  new ParametersChapter(SR.Parameter_Values, parameterCollection.Select(p => p.DriveParameter))};
            
            return ConvertChaptersToSections(chapters);
        }
    }
}
