/*
 * Offers print entry points, each of which builds print sections with a factory, picks a localized
 * title and passes both to Print. Print creates a new PrintEngine for each request and either
 * writes a PDF or hooks the engine to a PrintDocument shown through a preview or print dialog.
 * Each public method catches and logs any exception, so a failure never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Windows;
using FenveZa.Common;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSectionFactories;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;
using NLog;
using PrintDialog = System.Windows.Forms.PrintDialog;

namespace FenveZa.Services.Printing
{
    /// <summary>
    /// Registered with MEF as the IPrintingManager export.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IPrintingManager))]
    public class PrintingManager : IPrintingManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void PrintDriveSummary(DrivePrintHeaderSettings drivePrintHeader, PrintActionSettings printActionSettings)
        {
            try
            {
                DriveSummarySectionFactory section = new DriveSummarySectionFactory();
                var sections = section.CreatePrintSections(drivePrintHeader);
                string title = SR.DriveSummary_Title;
                Print(sections, title, printActionSettings);
            }
            catch (Exception ex)
            {
                // Only the message is logged here, while the other entry points pass the whole
                // exception.
                Logger.Error("Printing manager: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Every action uses new default PrintOptions, which means Arial at size 6.
        /// </summary>
        internal static void Print(List<PrintSection> sections, string title, PrintActionSettings printActionSettings)
        {
            PrintEngine engine = new PrintEngine();

            // The file path returns before the main window is touched, so it needs no dialog.
            if (printActionSettings.PrintAction == PrintAction.PrintToFile)
            {
                engine.PrintToFile(new PrintOptions(), sections, title, printActionSettings.ToFile);
                return;
            }

            // The WinForms dialogs take an owner, so the main WPF window's native handle is
            // wrapped and mapped back to a Control for ShowDialog.
            var mainWindow = new Wpf32Window(Application.Current.MainWindow);
            var parentWindow = mainWindow.Handle;

            System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
            // Prepare only hooks events; the layout runs when the preview or Print raises them.
            engine.Prepare(printDocument, new PrintOptions(), sections, title);

            if (printActionSettings.PrintAction == PrintAction.PrintToPreview)
            {
                System.Windows.Forms.PrintPreviewDialog printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
                printPreviewDialog.Document = printDocument;
                printPreviewDialog.ShowDialog(System.Windows.Forms.Control.FromHandle(parentWindow));
                return;
            }
                 
            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = printDocument;

            // The document prints only on OK; any other result leaves it unprinted.
            var pd = printDialog.ShowDialog(System.Windows.Forms.Control.FromHandle(parentWindow));
            if (pd == System.Windows.Forms.DialogResult.OK)
            {
                printDocument.Print();
            }
        }

        public void PrintParameterCompare(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterCompareSettings compareSettings, PrintActionSettings printActionSettings)
        {
            try
            {
                ParameterComparisonSectionFactory section = new ParameterComparisonSectionFactory();
                List<PrintSection> sections = section.CreatePrintSections(drivePrintHeader, parameterCollection, compareSettings);
                string title = SR.Parameter_Comparison;
                // The initial title is always replaced: Default and File comparisons get their own
                // titles, and any other compare type gets SR.NoTitle.
                if (compareSettings.CompareType == ParameterListingsCompareType.Default)
                {
                    title = SR.Parameter_Comparison_With_Defaults;
                }
                else if (compareSettings.CompareType == ParameterListingsCompareType.File)
                {
                    title = SR.Parameter_Comparison_With_File;
                }
                else
                {
                    title = SR.NoTitle;
                }
                Print(sections, title, printActionSettings);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Printing manager");
            }
        }

        public void PrintParameterListings(DrivePrintHeaderSettings drivePrintHeader, ObservableCollection<ParameterPrintingItem> parameterCollection, ParameterListingsCompareType compareType, PrintActionSettings printActionSettings)
        {
            try
            {
                ParameterListingSectionFactory section = new ParameterListingSectionFactory();
                List<PrintSection> sections = section.CreatePrintSections(drivePrintHeader, parameterCollection, compareType);
                string title = SR.Parameter_Listing;
                Print(sections, title, printActionSettings);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Printing manager");
            }
        }

        public void PrintParameterFile(FilePrintHeaderSettings filePrintHeader, PrintActionSettings printActionSettings)
        {
            try
            {
                ParameterOrMacroFileSectionFactory section = new ParameterOrMacroFileSectionFactory();
                List<PrintSection> sections = section.CreatePrintSections(filePrintHeader);
                string title = SR.Parameter_File;
                // A parameter file with no Model is titled as a macro file; a null ParameterFile
                // throws here and ends in the catch block.
                if (filePrintHeader.ParameterFile.Model == null)
                {
                    title =SR.Macro_File;
                }
                Print(sections, title, printActionSettings);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Printing manager");
            }
        }
    }
}
