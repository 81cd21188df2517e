/*
 * Assembles a PDF sign-off report for the safety option and writes it to a new file in the slot
 * folder. Build runs a fixed sequence. It reserves a file path and adds project and drive chapters
 * through the injected builder and header factory. It then loads the current encrypted
 * configuration and adds module, function, signature, available-parameter, unavailable-parameter
 * and declaration chapters. Finally it renders the report to that path. Most steps report failure
 * by returning false after setting WarningMessage, and Build stops at the first failing step. The
 * setup view model fetched in the constructor feeds the function and parameter chapters and is
 * released by Dispose, so Build must run before Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Services.Print;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    /// <summary>
    /// Creates a PDF signoff document for the Safety option.
    /// </summary>
    internal class SignoffDocumentBuilderLegacy : IDisposable
    {
        #region Fields (and attendant properties)

        // ReSharper disable PreferConcreteValueOverInterface - for MEF injection
        [Import(typeof(IPrintReportBuilder))]
        protected IPrintReportBuilder _reportBuilder;

        /// <summary>
        /// Like the report builder, this field is filled by IoC.SatisfyImports in the constructor;
        /// Build returns false while either of them is null.
        /// </summary>
        [Import(typeof(IPrintHeaderFactory))]
        protected IPrintHeaderFactory _printHeaderFactory;
        // ReSharper restore PreferConcreteValueOverInterface

        protected readonly SafetyManager _safetyManager;

        /// <summary>
        /// Source of the function list and of the safety parameter factory; this builder disposes
        /// it in Dispose.
        /// </summary>
        protected SetupMainViewModel _setupMainViewModel;

        /// <summary>
        /// Set by DefineCurrentConfig from the encrypted parameter file and read by
        /// AddDigitalSignatureChapter for the signature value.
        /// </summary>
        protected ExtendedConfigWrapper _currentExtendedConfigWrapper;

        #endregion // Fields (and attendant properties)

        /// <summary>
        /// A static logger for the class.
        /// </summary>
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="safetyManager">The safety manager.</param>
        internal SignoffDocumentBuilderLegacy(SafetyManager safetyManager)
        {
            this._safetyManager = safetyManager;
            // Fills the [Import] fields through the container before any chapter can be built.
            IoC.SatisfyImports(this);
            // Captured once here, so the new file's path is derived from the time the builder was
            // created, not the time Build runs.
            this.SignoffStartTime = DateTime.Now;
            this._setupMainViewModel = safetyManager.GetSetupViewModel();
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets information about the PDF signoff document that was created by <see cref="Build"/>.
        /// </summary>
        public FileInfo ReportFileInfo { get; protected set; }

        /// <summary>
        /// Gets the signoff document warning message if one occurred.
        /// </summary>
        /// <remarks>
        /// Valid after <see cref="Build"/> returns false.
        /// </remarks>
        public string WarningMessage { get; protected set; }

        public DateTime SignoffStartTime { get; protected set; }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Build the signoff document.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        public virtual bool Build()
        {
            try
            {
                // A null result stops the build with a path warning before any report content is
                // produced.
                FileInfo fileInfo = this._safetyManager.SignoffFileManager.GenerateNewFileInfo(this.SignoffStartTime);
                if (fileInfo == null)
                {
                    this.WarningMessage = SR.SignoffDocument_Warning_NewFilePath;
                    Logger.Warn(this.WarningMessage);
                    return false;
                }

                Logger.Debug("Saving sign-off file '{0}'", fileInfo.FullName);

                // Returns false without setting WarningMessage, so a caller sees whatever it held
                // before, which is null on a fresh builder.
                if ((this._reportBuilder == null) || (this._printHeaderFactory == null))
                {
                    return false;
                }

                this._reportBuilder.Title = SR.SignoffDocument_PageTitle;

                DrivePrintHeaderSettings drivePrintHeaderSettings =
                    this._printHeaderFactory.CreateDrivePrintHeader(this._safetyManager.ParentDrive);

                // The project and drive chapters share one set of header settings and come first
                // in the document.
                this._reportBuilder.AddProjectChapter(drivePrintHeaderSettings);
                this._reportBuilder.AddDriveChapter(drivePrintHeaderSettings);

                // Safety specific.
                if (this.DefineCurrentConfig() == false)
                {
                    return false;
                }

                // DefineCurrentConfig must succeed before this point because
                // AddDigitalSignatureChapter reads the wrapper it stores. The order of these calls
                // is the order the chapters appear in the document.
                if (this.AddModuleChapter() == false)
                {
                    return false;
                }

                if (this.AddFunctionChapters() == false)
                {
                    return false;
                }

                if (this.AddDigitalSignatureChapter() == false)
                {
                    return false;
                }

                if (this.AddAvailableParametersChapter() == false)
                {
                    return false;
                }

                if (this.AddUnavailableParametersChapter() == false)
                {
                    return false;
                }

                // The declaration chapter has no failure result, so it is always added once the
                // parameter chapters succeed.
                this.AddDeclarationChapter();

                IPrintReport report = this._reportBuilder.BuildReport();

                PrintActionSettings printActionSettings = new PrintActionSettings(fileInfo.FullName);
                // Rendering to the reserved path writes the PDF. ReportFileInfo is assigned only
                // after Print returns without throwing.
                report.Print(printActionSettings);
                this.ReportFileInfo = fileInfo;

                return true;
            }
            catch (Exception e)
            {
                // Any exception from the steps above, such as reading the parameter file or
                // rendering the report, becomes a warning that carries the exception text, and
                // Build returns false.
                this.WarningMessage =
                    string.Format(SR.SignoffDocument_Warning_FailedToCreateFile, e.Message);
                Logger.Warn(this.WarningMessage);

                return false;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only the view model is released here; the injected services are not touched.
            if (this._setupMainViewModel != null)
            {
                this._setupMainViewModel.Dispose();
                this._setupMainViewModel = null;
            }

            this._currentExtendedConfigWrapper = null;
        }

        #endregion // Public Methods

        #region Protected Methods

        /// <summary>
        /// Adds the Safety module chapter.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        protected bool AddModuleChapter()
        {
            Logger.Debug("Adding chapter for safety module details");

            // The chapter title embeds the device name of the safety option's classifier.
            string title = string.Format(SR.SignoffDocument_ModuleChapter_Title,
                this._safetyManager.SafetyOption.Classifier.DeviceName);
            List<string> columnHeaders = new List<string>();
            List<string> columnValues = new List<string>();
            columnHeaders.Add(SR.SignoffDocument_ModuleChapter_Firmware);
            // Only the firmware row is added, so this two-column chapter holds a single
            // label/value pair.
            columnValues.Add(this._safetyManager.SafetyOption.FirmwareVersion.ToString());

            this._reportBuilder.AddTwoColumnChapter(title, columnHeaders.ToArray(), columnValues.ToArray());

            return true;
        }

        /// <summary>
        /// Adds the function chapters.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        protected virtual bool AddFunctionChapters()
        {
            // FunctionSorter decides the order. A null result counts as failure, while an empty
            // sequence still produces a chapter stating that there are no functions.
            FunctionSorter functionSorter = new FunctionSorter(this._setupMainViewModel);
            IEnumerable<FunctionBase> functions = functionSorter.Sort();
            if (functions == null)
            {
                this.WarningMessage = SR.SignoffDocument_Warning_FailedToAddFunctions;
                Logger.Warn(this.WarningMessage);
                return false;
            }

            // Count enumerates the sequence once, and the loop below enumerates it again.
            int functionCount = functions.Count();
            if (functionCount == 0)
            {
                Logger.Debug("Adding empty chapter for functions");
                string[] paragraphs = { SR.WarningMessage_ZeroFunctionCount };
                this._reportBuilder.AddParagraphsChapter(SR.SignoffDocument_FunctionsChapter_Title, null, paragraphs);
            }
            else
            {
                Logger.Debug("Adding chapters for {0} function(s)", functionCount);

                // A chapter with only a title heads the section, and each function follows as its
                // own subtitled table.
                this._reportBuilder.AddParagraphsChapter(SR.SignoffDocument_FunctionsChapter_Title, null, null);

                foreach (FunctionBase function in functions)
                {
                    string subtitle =
                        string.Format(SR.SignoffDocument_FunctionsChapter_SubtitleFormat, function.ToolTip, function.Name);
                    Logger.Debug("Adding chapter for function: {0}", subtitle);

                    // Build the document model.
                    List<ThreeCellsRow> rows = new List<ThreeCellsRow>();
                    ThreeCellsRow headerRow =
                        new ThreeCellsRow(
                            SR.SignoffDocument_ColumnHeader_Name,
                            SR.SignoffDocument_ColumnHeader_Type,
                            SR.SignoffDocument_ColumnHeader_Value);
                    rows.Add(headerRow);

                    // Lines are ordered by their sort key. Each line supplies the three cells of
                    // one row beneath the header row.
                    foreach (IDocumentationLine documentationLine in function.DocumentationLine.OrderBy(e => e.DocumentationSortKey))
                    {
                        ThreeCellsRow row = new ThreeCellsRow(documentationLine.DocumentationFields);
                        rows.Add(row);
                    }

                    float?[] columnFractionalWidths = this.GetFractionalWidths();

                    this._reportBuilder.AddMultiColumnChapter(
                        null, subtitle, rows.ToArray(), true, columnFractionalWidths);
                }
            }

            return true;
        }

        /// <summary>
        /// Defines the current configuration for the safety module.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        protected virtual bool DefineCurrentConfig()
        {
            // The encrypted parameter file must exist; without it there is no configuration to
            // take the signature from, and Build stops with a warning.
            FileInfo encryptedParameterFileInfo = this._safetyManager.ParameterFileManager.EncryptedParameterFileInfo;
            if ((encryptedParameterFileInfo == null) || (encryptedParameterFileInfo.Exists == false))
            {
                this.WarningMessage = SR.SignoffDocument_Warning_FailedToGetDifferences;
                Logger.Warn(this.WarningMessage);
                return false;
            }

            this._currentExtendedConfigWrapper = this.CreateExtendedConfigWrapper(encryptedParameterFileInfo);

            return true;
        }

        protected ExtendedConfigWrapper CreateExtendedConfigWrapper(FileInfo encryptedParameterFileInfo)
        {
            // The whole file is read into memory and handed to ExtendedConfigWrapper; any
            // exception here propagates to the catch in Build.
            byte[] data = File.ReadAllBytes(encryptedParameterFileInfo.FullName);
            Logger.Debug("ERPF contains {0} bytes", data.Length);

            ExtendedConfigWrapper extendedConfigWrapper = new ExtendedConfigWrapper(data);

            return extendedConfigWrapper;
        }

        /// <summary>
        /// Adds the digital signature chapter.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        protected bool AddDigitalSignatureChapter()
        {
            Logger.Debug("Adding digital signature chapter.");

            // Guards against this chapter running before DefineCurrentConfig has stored a wrapper.
            if (this._currentExtendedConfigWrapper == null)
            {
                this.WarningMessage = SR.SignoffDocument_Warning_FailedToFindCurrentConfiguration;
                Logger.Warn(this.WarningMessage);
                return false;
            }

            // Format signature hex as F5BD-3B4E-C029-0CEC.
            string signatureText = this.SignatureToString(this._currentExtendedConfigWrapper.Signature);
            string sentence = string.Format(SR.SignoffDocument_DigitalSignatureChapter_SignatureStatement, signatureText);
            string[] paragraphs = { sentence };

            this._reportBuilder.AddParagraphsChapter(
                SR.SignoffDocument_DigitalSignatureChapter_Title, null, paragraphs);

            return true;
        }

        /// <summary>
        /// Splits the 64-bit value into four 16-bit groups, from most to least significant. Each
        /// group is printed as four upper-case hex digits with leading zeros; shift binds tighter
        /// than &amp;. For example, 0x0001002300450067 gives 0001-0023-0045-0067.
        /// </summary>
        protected string SignatureToString(ulong sig)
        {
            return string.Format("{0:X4}-{1:X4}-{2:X4}-{3:X4}", sig >> 48 & 0xffff, sig >> 32 & 0xffff,
                sig >> 16 & 0xffff, sig & 0xffff);
        }

        /// <summary>
        /// The available and unavailable chapters share AddParametersChapter and differ only in the
        /// availability filter and the title.
        /// </summary>
        protected virtual bool AddAvailableParametersChapter()
        {
            Logger.Debug("Adding chapter for available parameters");

            bool isSuccessful = this.AddParametersChapter(true, SR.SignoffDocument_ParametersChapter_Title);

            return isSuccessful;
        }

        private bool AddUnavailableParametersChapter()
        {
            Logger.Debug("Adding chapter for unavailable parameters");

            bool isSuccessful = this.AddParametersChapter(false, SR.SignoffDocument_UnavailableParametersChapter_Title);

            return isSuccessful;
        }

        /// <summary>
        /// Only writeable, cloneable parameters of the safety option are considered. Each one is
        /// built into a safety parameter by the setup factory and kept when its availability equals
        /// isAvailable. A parameter the factory cannot produce is logged and skipped, so this
        /// method returns true and the header row appears even when no parameter matches.
        /// </summary>
        protected virtual bool AddParametersChapter(bool isAvailable, string chapterTitle)
        {
            // Build the document model.
            List<ThreeCellsRow> rows = new List<ThreeCellsRow>();
            ThreeCellsRow headerRow =
                new ThreeCellsRow(
                    SR.SignoffDocument_ColumnHeader_Name,
                    SR.SignoffDocument_ColumnHeader_Type,
                    SR.SignoffDocument_ColumnHeader_Value);
            rows.Add(headerRow);

            foreach (IParameter parameter in this._safetyManager.SafetyOption.Parameters)
            {
                if (parameter.Writeable && parameter.Cloneable)
                {
                    ISafetyParameter safetyParameter =
                        this._setupMainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name, null, true);
                    if (safetyParameter == null)
                    {
                        Logger.Error("Could not find parameter " + parameter.Name);
                        continue;
                    }

                    if (safetyParameter.IsAvailable != isAvailable)
                    {
                        continue;
                    }

                    ThreeCellsRow row = new ThreeCellsRow(safetyParameter.DocumentationFields);
                    rows.Add(row);
                }
            }

            float?[] columnFractionalWidths = this.GetFractionalWidths();

            this._reportBuilder.AddMultiColumnChapter(
                chapterTitle, null, rows.ToArray(), true, columnFractionalWidths);

            return true;
        }

        /// <summary>
        /// Adds the declaration chapter.
        /// </summary>
        protected virtual void AddDeclarationChapter()
        {
            Logger.Debug("Adding declaration chapter.");

            List<string> paragraphs = new List<string>();
            // The creator line uses the current Windows account name and the current short date
            // and time. These are read here, not taken from SignoffStartTime, so they can differ
            // from the time used for the file path.
            paragraphs.Add(string.Format(
                SR.SignoffDocument_DeclarationsChapter_ReportCreatedStatement,
                System.Security.Principal.WindowsIdentity.GetCurrent().Name,
                DateTime.Now.ToString("d", System.Globalization.CultureInfo.CurrentCulture),
                DateTime.Now.ToString("t", System.Globalization.CultureInfo.CurrentCulture)));
            paragraphs.Add(SR.SignoffDocument_DeclarationsChapter_Declaration);
            string serialNumberStatement =
                string.Format(
                    SR.SignoffDocument_DeclarationsChapter_SerialNumber,
                    this._safetyManager.SafetyOption.Classifier.DeviceName);
            // The empty paragraphs space out the dotted lines left for the handwritten serial
            // number, signature, name and date.
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(serialNumberStatement));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_SignedLabel));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_NameLabel));
            paragraphs.Add(string.Empty);
            paragraphs.Add(this.GetDottedLineText(SR.SignoffDocument_DeclarationsChapter_DateLabel));

            this._reportBuilder.AddParagraphsChapter(
                SR.SignoffDocument_DeclarationsChapter_Title, null, paragraphs.ToArray());
        }

        /// <summary>
        /// Appends a colon and a fixed run of dots to the label; for example, a label of Name
        /// becomes "Name: . . . ." at full length.
        /// </summary>
        protected string GetDottedLineText(string formLabel)
        {
            return string.Format(
                "{0}: . . . . . . . . . . . . . . . . . . . . . . . . . . . .", formLabel);
        }

        /// <summary>
        /// Shared by the function and parameter tables. The name and type columns get 0.65 and 0.15
        /// of the width, and the value column's width is left null.
        /// </summary>
        protected float?[] GetFractionalWidths()
        {
            return new float?[] { 0.65f, 0.15f, null };
        }
        #endregion // Protected Methods
     }
}
