/*
 * Builds the sign-off report for a safety option and prints it to a new file. The constructor
 * fills the imported report builder and header factory and takes a setup view model from the
 * SafetyManager; Dispose later disposes it. Build asks the sign-off file manager for a path, then
 * adds chapters in a fixed order: project, drive, module, functions, digital signature, available
 * parameters, unavailable parameters and declaration. It stops at the first step that fails. A
 * failure returns false, in most cases with the reason in WarningMessage; success sets
 * ReportFileInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.IO;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Print;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    internal class SignoffDocumentBuilder : IDisposable
    {
        #region Fields

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; Build returns false if either import is
        /// still null.
        /// </summary>
        [Import(typeof(IPrintReportBuilder))]
        private IPrintReportBuilder _reportBuilder;

        [Import(typeof(IPrintHeaderFactory))]
        private IPrintHeaderFactory _printHeaderFactory;

        private readonly SafetyManager _safetyManager;
        private SetupMainViewModel _setupMainViewModel;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set by DefineCurrentConfig from the encrypted parameter file and read by the digital
        /// signature chapter, so that step must run first.
        /// </summary>
        private ExtendedConfigWrapper _currentExtendedConfigWrapper;

        #endregion // Fields

        #region Constructors

        public SignoffDocumentBuilder(SafetyManager safetyManager)
        {
            _safetyManager = safetyManager;
            IoC.SatisfyImports(this);
            // The builder owns this view model and disposes it in Dispose. The function and
            // parameter chapters read from it.
            _setupMainViewModel = safetyManager.GetSetupViewModel();
        }

        #endregion // Constructors

        #region Properties

        public FileInfo ReportFileInfo { get; private set; }

        public string WarningMessage { get; private set; }

        /// <summary>
        /// Must be set before Build; it is the only input Build passes to GenerateNewFileInfo.
        /// </summary>
        public DateTime SignoffStartTime { get; set; }

        #endregion // Properties

        #region Public Methods

        public bool Build()
        {
            try
            {
                // A null result means no new file could be provided, and the reason then goes to
                // WarningMessage.
                var reportFileInfo = _safetyManager.SignoffFileManager.GenerateNewFileInfo(SignoffStartTime);

                if (reportFileInfo == null)
                {
                    WarningMessage = SR.SignoffDocument_Warning_NewFilePath;
                    Logger.Warn(WarningMessage);
                    return false;
                }

                Logger.Debug("Saving sign-off file '{0}'", reportFileInfo.FullName);

                // Missing imports end the build with false without setting WarningMessage, so the
                // message may be null or left over from an earlier call.
                if (_reportBuilder == null || _printHeaderFactory == null)
                {
                    return false;
                }

                _reportBuilder.Title = SR.SignoffDocument_PageTitle;
                // One header settings object feeds both the project chapter and the drive chapter.
                var printHeaderSettings = _printHeaderFactory.CreateDrivePrintHeader(_safetyManager.ParentDrive);
                _reportBuilder.AddProjectChapter(printHeaderSettings);
                _reportBuilder.AddDriveChapter(printHeaderSettings);
                
                // Loading the configuration before the later chapters makes a missing parameter
                // file stop the build early, and it gives AddDigitalSignatureChapter its wrapper.
                if (!DefineCurrentConfig())
                {
                    return false;
                }

                if (!AddModuleChapter())
                {
                    return false;
                }

                if (!AddFunctionChapters())
                {
                    return false;
                }

                if (!AddDigitalSignatureChapter())
                {
                    return false;
                }

                if (!AddAvailableParametersChapter())
                {
                    return false;
                }

                if (!AddUnavailableParametersChapter())
                {
                    return false;
                }

                // The declaration step cannot fail, so it has no result to check.
                AddDeclarationChapter();
                
                IPrintReport report = _reportBuilder.BuildReport();
                PrintActionSettings actionSettings = new PrintActionSettings(reportFileInfo.FullName);
                // PrintActionSettings carries the new file's full path to Print. ReportFileInfo is
                // assigned only after Print returns without throwing.
                report.Print(actionSettings);

                ReportFileInfo = reportFileInfo;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including a failure to read the parameter
                // file, becomes a false result with the exception message in WarningMessage.
                WarningMessage = string.Format(SR.SignoffDocument_Warning_FailedToCreateFile, ex.Message);
                Logger.Warn(WarningMessage);
                return false;
            }
        }

        public void Dispose()
        {
            // Only the setup view model is disposed; the config wrapper reference is just cleared.
            // A second call finds both null and does nothing.
            if (_setupMainViewModel != null)
            {
                _setupMainViewModel.Dispose();
                _setupMainViewModel = null;
            }

            if(_currentExtendedConfigWrapper != null)
            {
                _currentExtendedConfigWrapper = null;
            }
        }

        #endregion // Public Methods

        #region Private Methods

        private bool AddModuleChapter()
        {
            Logger.Debug("Adding chapter for safety module details");
            // The title names the device from the safety option's classifier. The table has a
            // single row pairing the firmware label with the firmware version.
            var chapterTitle = string.Format(CultureInfo.CurrentCulture, SR.SignoffDocument_ModuleChapter_Title,
                _safetyManager.SafetyOption.Classifier.DeviceName);

            var columnValues1 = new List<string>();
            var columnValues2 = new List<string>();

            columnValues1.Add(SR.SignoffDocument_ModuleChapter_Firmware);
            columnValues2.Add(_safetyManager.SafetyOption.FirmwareVersion.ToString());

            _reportBuilder.AddTwoColumnChapter(chapterTitle, columnValues1.ToArray(), columnValues2.ToArray());
            return true;
        }

        private bool AddFunctionChapters()
        {
            FunctionSorter functionSorter = new FunctionSorter(_setupMainViewModel);
            // A null result from Sort is the only failure here; an empty result still produces a
            // chapter.
            var result = functionSorter.Sort();
            if (result == null)
            {
                WarningMessage = SR.SignoffDocument_Warning_FailedToAddFunctions;
                Logger.Warn(WarningMessage);
                return false;
            }

            var functionCount = result.Count();

            // With zero functions, the chapter holds one paragraph with the zero-count message.
            // Otherwise a titled chapter with no paragraphs is followed by one table per function.
            if (functionCount == 0)
            {
                Logger.Debug("Adding empty chapter for functions");
                var functionRows = new string[] { SR.WarningMessage_ZeroFunctionCount };
                _reportBuilder.AddParagraphsChapter(SR.SignoffDocument_FunctionsChapter_Title, null, functionRows);
            }
            else
            {
                Logger.Debug("Adding chapters for {0} function(s)", functionCount);
                _reportBuilder.AddParagraphsChapter(SR.SignoffDocument_FunctionsChapter_Title, null, null);
                foreach (FunctionBase function in result)
                {
                    // Each subtitle is formatted from the function's ToolTip and Name.
                    string functionDescription = string.Format(CultureInfo.CurrentCulture, SR.SignoffDocument_FunctionsChapter_SubtitleFormat, function.ToolTip, function.Name);
                    Logger.Debug("Adding chapter for function: {0}", functionDescription);
                    List<ThreeCellsRow> rows = new List<ThreeCellsRow>();
                    ThreeCellsRow columnHeadingsRow = new ThreeCellsRow(
                        SR.SignoffDocument_ColumnHeader_Name, 
                        SR.SignoffDocument_ColumnHeader_Type, 
                        SR.SignoffDocument_ColumnHeader_Value);
                    rows.Add(columnHeadingsRow);

                    // After the fixed Name/Type/Value heading row, data rows follow
                    // DocumentationSortKey order; for example, keys 3, 1, 2 yield rows in the
                    // order 1, 2, 3.
                    foreach (var parameterDescription in function.DocumentationLine.OrderBy(e => e.DocumentationSortKey))
                    {
                        ThreeCellsRow dataRow = new ThreeCellsRow(parameterDescription.DocumentationFields);
                        rows.Add(dataRow);
                    }

                    var fractionalWidths = this.GetFractionalWidths();
                    // Per-function tables pass a null title and put the description in the next
                    // argument, whereas the parameter chapters pass only a title.
                    _reportBuilder.AddMultiColumnChapter(null, functionDescription, rows.ToArray(), true, fractionalWidths);
                }
            }

            return true;
        }

        private bool DefineCurrentConfig()
        {
            var encryptedParameterFileInfoPrimary = _safetyManager.ParameterFileManager.EncryptedParameterFileInfo;

            // Both a null file info and a file that does not exist fail this step with the same
            // warning.
            if (encryptedParameterFileInfoPrimary == null || !encryptedParameterFileInfoPrimary.Exists)
            {
                WarningMessage = SR.SignoffDocument_Warning_FailedToGetDifferences;
                Logger.Warn(WarningMessage);
                return false;
            }

            _currentExtendedConfigWrapper = CreateExtendedConfigWrapper(encryptedParameterFileInfoPrimary);

            return true;
        }

        private ExtendedConfigWrapper CreateExtendedConfigWrapper(FileInfo encryptedParameterFileInfo)
        {
            // The whole file is read into memory and handed to ExtendedConfigWrapper as raw bytes;
            // read errors propagate to Build's catch.
            byte[] primaryBuffer = File.ReadAllBytes(encryptedParameterFileInfo.FullName);
            Logger.Debug("ERPF contains {0} bytes", primaryBuffer.Length);
            return new ExtendedConfigWrapper(primaryBuffer);
        }

        private bool AddDigitalSignatureChapter()
        {
            Logger.Debug("Adding digital signature chapter.");
            // Null here means DefineCurrentConfig has not run, or Dispose has cleared its result.
            if (_currentExtendedConfigWrapper == null)
            {
                WarningMessage = SR.SignoffDocument_Warning_FailedToFindCurrentConfiguration;
                Logger.Warn(WarningMessage);
                return false;
            }
            
            string frozenSignature = SignatureToString(_currentExtendedConfigWrapper.Signature);
            string signatureStatement = string.Format(CultureInfo.CurrentCulture, SR.SignoffDocument_DigitalSignatureChapter_SignatureStatement, frozenSignature);
            string[] signatures = new string[] { signatureStatement };
            _reportBuilder.AddParagraphsChapter(SR.SignoffDocument_DigitalSignatureChapter_Title, null, signatures);
            return true;
        }

        internal static string SignatureToString(ulong sig)
        {
            // Splits the 64-bit signature into four 16-bit groups, most significant first, each as
            // uppercase hex padded to four digits. For example, 0x0123456789ABCDEF gives
            // 0123-4567-89AB-CDEF, and 1 gives 0000-0000-0000-0001.
            return string.Format("{0:X4}-{1:X4}-{2:X4}-{3:X4}", (sig>>48) & 0xffff, (sig >>32) & 0xffff, (sig >> 16) & 0xffff, sig & 0xffff);
        }

        private bool AddAvailableParametersChapter()
        {
            Logger.Debug("Adding chapter for available parameters");
            // The available and unavailable chapters share one routine and differ only in the
            // IsAvailable value they keep and in their title.
            return this.AddParametersChapter(true, SR.SignoffDocument_ParametersChapter_Title);
        }

        private bool AddUnavailableParametersChapter()
        {
            Logger.Debug("Adding chapter for unavailable parameters");
            return this.AddParametersChapter(false, SR.SignoffDocument_UnavailableParametersChapter_Title);
        }

        private bool AddParametersChapter(bool isAvailable, string chapterTitle)
        {
            IEnumerable<IParameter> parameters = this._safetyManager.SafetyOption.Parameters;
            List<ThreeCellsRow> rows = new List<ThreeCellsRow>();
            ThreeCellsRow columnHeadingsRow = new ThreeCellsRow(SR.SignoffDocument_ColumnHeader_Name, SR.SignoffDocument_ColumnHeader_Type, SR.SignoffDocument_ColumnHeader_Value);
            rows.Add(columnHeadingsRow);
            foreach (IParameter parameter in parameters)
            {
                // Only writable, cloneable parameters are considered; all others appear in neither
                // chapter.
                if (parameter.Writeable && parameter.Cloneable)
                {
                    // A safety parameter is generated by name for each candidate. A null result is
                    // logged and skipped, so the chapter still succeeds without that row.
                    ISafetyParameter safetyParameter = this._setupMainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name, null, true);
                    if (safetyParameter == null)
                    {
                        Logger.Error("Could not find parameter " + parameter.Name);
                    }
                    else if (safetyParameter.IsAvailable == isAvailable)
                    {
                        // Rows keep the order of SafetyOption.Parameters; unlike the function
                        // tables, there is no sorting here.
                        ThreeCellsRow row = new ThreeCellsRow(safetyParameter.DocumentationFields);
                        rows.Add(row);
                    }
                }
            }

            var fractionalWidths = this.GetFractionalWidths();
            _reportBuilder.AddMultiColumnChapter(chapterTitle, null, rows.ToArray(), true, fractionalWidths);
            // Always returns true; with no matching parameters, the table holds only the heading
            // row.
            return true;
        }

        private void AddDeclarationChapter()
        {
            Logger.Debug("Adding declaration chapter.");
            // The preamble names the current Windows account and the current date and time, in the
            // current culture's short date ("d") and short time ("t") formats.
            List<string> paragraphs = new List<string>();

            // Write preamble as first paragraph.
            paragraphs.Add(string.Format(CultureInfo.CurrentCulture, 
                SR.SignoffDocument_DeclarationsChapter_ReportCreatedStatement, 
                WindowsIdentity.GetCurrent().Name, 
                DateTime.Now.ToString("d", CultureInfo.CurrentCulture), 
                DateTime.Now.ToString("t", CultureInfo.CurrentCulture)));

            // Write declaration as second paragraph.
            paragraphs.Add(SR.SignoffDocument_DeclarationsChapter_Declaration);

            //  Create output for signature section.
            string serialNumberLabel = string.Format(CultureInfo.CurrentCulture, SR.SignoffDocument_DeclarationsChapter_SerialNumber, this._safetyManager.SafetyOption.Classifier.DeviceName);
            // Each form line follows an empty paragraph, giving serial number, signed, name and
            // date lines with spacing between them.
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(serialNumberLabel));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_SignedLabel));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_NameLabel));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_DateLabel));
            
            _reportBuilder.AddParagraphsChapter(SR.SignoffDocument_DeclarationsChapter_Title, null, paragraphs.ToArray());
        }

        private string GetDottedLineText(string formLabel)
        {
            // The label is followed by a colon and a fixed dotted run; for example, "Name" becomes
            // "Name: . . . ." and so on to the end of the run.
            return string.Format("{0}: . . . . . . . . . . . . . . . . . . . . . . . . . . . .", formLabel);
        }

        private float?[] GetFractionalWidths()
        {
            // The name and type columns take fixed fractions of 0.65 and 0.15, together 0.80,
            // while the value column gets null instead of a fraction. A new array is built for
            // each table.
            float? nameWidth = 0.65f;
            float? typeWidth = 0.15f;
            float? valueWidth = null;
            return new float?[] { nameWidth, typeWidth, valueWidth };
        }

        #endregion // Private Methods
    }
}
