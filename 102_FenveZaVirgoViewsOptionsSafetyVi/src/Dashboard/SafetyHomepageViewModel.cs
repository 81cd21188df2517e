/*
 * Configures the shared option homepage for the safety option. The constructor fills the inherited
 * status view model, the section content strings, the section order and the titles. Two overridden
 * properties name the device control commands to add and to remove. Both command lists are plain
 * string identifiers, so the base class receives names rather than command objects.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Dashboard.ViewModel;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Dashboard
{
    [ExportDashboardDeviceView("Project", DeviceType.Option)]
    [SupportedDevice(500, 502, 503)]
    public class SafetyHomepageViewModel : OptionHomepageViewModelBase
    {
        #region Constructor

        public SafetyHomepageViewModel()
            : base()
        {
            this.OptionStatus = new SafetyStatusViewModel();
            // Each section content string is a semicolon-separated list of entry names. Setup and
            // Help list several entries, while Diagnostics is left empty on the next line.
            this.SetupSectionContent = "Root.SafetyTools;Options.SafetyViews.ImportCommand;Options.SafetyViews.ExportCommand;Root.SafetyDiagnostics;Options.SafetyViews.ScopeToolCommand";
            this.DiagnosticsSectionContent = string.Empty;
            this.HelpSectionContent = "Root.Help;Root.SafetyReports;Root.Sistema;Options.SafetyViews.SistemaUtilityCommand;Options.SafetyViews.SistemaHelpCommand;Options.SafetyViews.SafetyManualCommand";

            // Indices are chained, so the sections run Setup 0, Operations 1, Status 2,
            // Diagnostics 3 and Help 4; changing the Setup index shifts every later one.
            this.SetupSectionIndex = 0;
            this.OperationsSectionIndex = this.SetupSectionIndex + 1;
            this.StatusSectionIndex = this.OperationsSectionIndex + 1;
            this.DiagnosticsSectionIndex = this.StatusSectionIndex + 1;
            this.HelpSectionIndex = this.DiagnosticsSectionIndex + 1;

            this.SetupSectionTitle = SR.SetupSectionTitle;
            this.HelpSectionTitle = SR.HelpSectionTitle;

        }
        #endregion // Constructor

        #region Overriden Public Properties

        protected override string[] AddDeviceControlCommandNames
        {
            get
            {
                // A new array is built on every read, so a caller that changes the returned array
                // does not affect the list the next read returns.
                return new string[]
                {
                    "Options.SafetyViews.UploadCommand",
                    "Options.SafetyViews.DownloadCommand",
                    "Options.SafetyViews.SignoffCommand",
                    "Options.SafetyViews.StopMSFCommand",
                    "Options.SafetyViews.ChangeLoginCommand",
                    "Options.SafetyViews.FactoryResetCommand"
                };
            }
        }

        protected override string[] RemoveDeviceControlCommandNames
        {
            get
            {
                // These are the names to take away from the device controls, the counterpart of
                // the list above.
                return new string[]
                {
                    "DefaultOptionCommand",
                    "ResetDeviceCommand"
                };
            }
        }

        #endregion // Overriden Public Properties
    }
}
