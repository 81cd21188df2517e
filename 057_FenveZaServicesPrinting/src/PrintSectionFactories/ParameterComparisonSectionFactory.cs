/*
 * Builds print sections that compare parameter listings. It starts with project and drive property
 * chapters and may add a comparison header. It then adds one differences chapter per distinct
 * device name found in the items.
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

    internal class ParameterComparisonSectionFactory : PrintSectionFactory
    {
        public List<PrintSection> CreatePrintSections(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterCompareSettings compareSettings)
        {
            var chapters = new List<PrintChapter> { new ProjectPropertiesChapter(drivePrintHeader), new DrivePropertiesChapter(drivePrintHeader) };

            List<string> deviceNames = GetDeviceNames(parameterCollection);
            // True when the collection holds at least one item, since GetDeviceNames returns one
            // name per distinct DeviceName.
            bool showCompareHeader = deviceNames != null && deviceNames.Any();

            // A file comparison always gets a header chapter; any other compare type gets one only
            // when there are no items.
            if (compareSettings.CompareType == ParameterListingsCompareType.Files)
            {
                chapters.Add(new ComparisonHeaderChapter(SR.File_Being_Compared, compareSettings.SourceName2, showCompareHeader));    
            }

            else if (!showCompareHeader)
            {
                chapters.Add(new ComparisonHeaderChapter(SR.Compare, compareSettings.SourceName2, showCompareHeader));
            }
            

            if (showCompareHeader)
            {
                foreach (string deviceName in deviceNames)
                {
                    string chapterTitle = SR.Differences_For + " " + deviceName;
                    // Each deferred Where query filters on its own device name, and it runs only
                    // when the chapter enumerates it.
                    string compareDeviceName = deviceName;
                    var deviceParameters = parameterCollection.Where(p => p.DeviceName.Equals(compareDeviceName));

                    chapters.Add(new ParametersChapter(chapterTitle, deviceParameters, compareSettings));
                }
            }
                        

            return ConvertChaptersToSections(chapters);
        }

        /// <summary>
        /// Keeps the distinct device names in first-seen order, checking the list each time; for
        /// items named A, B, A this returns [A, B].
        /// </summary>
        private static List<string> GetDeviceNames(IEnumerable<ParameterPrintingItem> parameters)
        {
            var deviceNames = new List<string>();

            foreach (var parameter in parameters)
            {
                if (!deviceNames.Contains(parameter.DeviceName))
                {
                    deviceNames.Add(parameter.DeviceName);
                }
            }

            return deviceNames;
        }
    }
}
