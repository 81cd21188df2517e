using System.Collections.ObjectModel;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// Prints, previews or saves as PDF the drive summary, parameter listings and comparisons, and parameter or macro files.
    /// </summary>
    public interface IPrintingManager
    {
        void PrintDriveSummary(DrivePrintHeaderSettings drivePrintHeader, PrintActionSettings printActionSettings);

        void PrintParameterCompare(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterCompareSettings compareSettings, PrintActionSettings printActionSettings);

        void PrintParameterListings(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterListingsCompareType compareType, PrintActionSettings printActionSettings);

        void PrintParameterFile(FilePrintHeaderSettings filePrintHeader, PrintActionSettings printActionSettings);
    }
}
