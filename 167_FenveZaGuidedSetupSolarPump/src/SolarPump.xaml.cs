/*
 * Hosts the Solar Pump guided setup view. When the view initialises, it builds the Ninject-backed
 * bootstrapper, loads the solution's custom menus and default values onto the drive from embedded
 * XML resources, then wires up the view model, tab navigation and drive-mode events. A device
 * setting records whether the one-time project initializers have already run; the settings
 * initializers set it once tab visibility completes. Reset saves the settings, returns every
 * parameter to its default, rebuilds the kernel, restores the settings and wires everything up
 * again, while Reload only returns the tabs to the start. The _initializing flag stops both from
 * running while setup is itself in progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Ninject;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using Ninject;

namespace FenveZa.GuidedSetup.SolarPump
{
    /// <summary>
    /// Interaction logic for SolarPump.xaml
    /// </summary>
    public partial class SolarPump : ConnectToolViewBase, IConnectView
    {
        /// <summary>
        /// True while InitialiseImp or the settings import in Reset is running, so that Reset and
        /// Reload return early instead of starting again.
        /// </summary>
        private bool _initializing;

        /// <summary>
        /// Owns the Ninject kernel that every service here is resolved from; Reset disposes it and
        /// initialises it again, so services must be resolved afresh afterwards rather than cached
        /// from the old kernel.
        /// </summary>
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        /// <summary>
        /// Device-setting key whose boolean value marks that one-time initialization has finished;
        /// it is read in InitialiseImp and ProjectInitializers and written in SettingsInitializer.
        /// </summary>
        private readonly string SettingSystemInitialized = "0BA1B501-0E80-4664-BF0E-DE1D24F9806C";
        private ITabNavigationService _tabNavigationService;
        
        /// <summary>
        /// Only loads the XAML; services are not available until OnViewInitialised has initialised
        /// the bootstrapper.
        /// </summary>
        public SolarPump() => InitializeComponent();

        public override void OnViewInitialised()
        {
            // Order matters: the kernel must exist before InitialiseImp resolves services from it.
            _bootstrapper.Initialize(this);
            ApplyCustomMenu(ConnectDevice);
            InitialiseImp();
        }
        
        internal static void ApplyCustomMenu(IConnectDevice device)
        {
            // The solution menus and defaults are only applied when the device has no parameter
            // named ControlInputMode; otherwise the whole method does nothing.
            if (device.UnderlyingDevice.Parameter("ControlInputMode") == null)
            {
                // Menu 42 (Custom) data is saved inside of the xdpp as resources
                // 1. Create device custom menus from embedded xdpp Solution file
                string solutionString = System.Text.Encoding.UTF8.GetString(Properties.Resources.SolarPumpSolution);
                // The UTF-8 byte order mark decoded as a string, so it can be stripped if the
                // resource starts with it before the XML is parsed.
                string utfPreambleString = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetPreamble());

                // The preamble (assuming xmlEncoding=Utf8) + solutionString equates to the entire solution menu structure
                if (solutionString.StartsWith(utfPreambleString, StringComparison.Ordinal))
                {
                    solutionString = solutionString.Remove(0, utfPreambleString.Length);
                }

                ParameterFile paramFile = ParameterFile.FromXml(solutionString);
                // The custom menus are updated with null first, and only then with the parsed
                // solution file.
                device.UnderlyingDevice.UpdateCustomMenus(null);
                device.UnderlyingDevice.UpdateCustomMenus(paramFile);

                // Grab the default values from the solution menu structure
                var defaultValues = GetCustomMenuData(solutionString);

                // For each Custom Menu param in solutionString, set its value on the device
                foreach (var menu in paramFile.Menus)
                {
                    foreach (var parameter in menu.Parameters)
                    {
                        // The menu file's own default, used only when GetCustomMenuData produced
                        // no entry for this parameter.
                        var parameterDefault = parameter.Default;
                        var deviceParameter = device.UnderlyingDevice.Parameter(parameter.MenuNumber, parameter.Number);

                        if (deviceParameter != null)
                        {
                            // Looks up by menu and parameter number; for example, XML num "42.5"
                            // gives Item1 42 and Item2 5.
                            var defaultValue = defaultValues.FirstOrDefault(p => p.Item1 == deviceParameter.MenuNumber && p.Item2 == deviceParameter.Number);

                            if (defaultValue != null)
                            {
                                // Writes only when the value, data type or precision differs, so
                                // parameters that already match are left as they are.
                                if (!ComparePValues(deviceParameter.Value, defaultValue.Item3))
                                {
                                    deviceParameter.Value = defaultValue.Item3;
                                }
                            }
                            else
                            {
                                if (!ComparePValues(deviceParameter.Value, parameterDefault))
                                {
                                    deviceParameter.Value = parameterDefault;
                                }
                            }
                        }
                    }
                }

                // Change the normal non-solution parameters that are explicitly stated in StandardParameters file
                // 2. Apply captions from embedded StandardParameters file
                string standardParamsString = System.Text.Encoding.UTF8.GetString(Properties.Resources.StandardParameters);
                // The same preamble strip as for the solution file, applied to the standard
                // parameters resource.
                string standardParamsString2 = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetPreamble());

                if (standardParamsString.StartsWith(standardParamsString2, StringComparison.Ordinal))
                {
                    standardParamsString = standardParamsString.Remove(0, standardParamsString2.Length);
                }
                ParameterFile standardParamFile = ParameterFile.FromXml(standardParamsString);
                foreach (var stdMenu in standardParamFile.Menus)
                {
                    // Only non-customisable menus get captions here; customisable ones were
                    // handled by the solution file above.
                    if (!stdMenu.IsCustomisable)
                    {
                        foreach (var param in stdMenu.Parameters)
                        {
                            var caption = param.Caption;
                            var deviceParameter = device.UnderlyingDevice.Parameter(param.MenuNumber, param.Number);

                            if (deviceParameter != null)
                            {
                                // An empty caption in the file leaves the device caption and
                                // keypad text unchanged; a non-empty one sets both to the same
                                // text.
                                if (!string.IsNullOrEmpty(caption) && deviceParameter.Caption != caption)
                                {
                                    deviceParameter.Caption = caption;
                                }

                                if (!string.IsNullOrEmpty(caption) && deviceParameter.Keypad != caption)
                                {
                                    deviceParameter.Keypad = caption;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads each parameter element straight from the XML and returns (menu, number, default
        /// value), so attributes such as dpos and datatype take effect even where ParameterFile
        /// does not carry them.
        /// </summary>
        private static IEnumerable<Tuple<int, int, PValue>> GetCustomMenuData(string xml)
        {
            var returnData = new List<Tuple<int, int, PValue>>();

            foreach (var parameterElement in System.Xml.Linq.XDocument.Parse(xml).Descendants("parameter"))
            {
                // The num attribute must split into exactly two integers; "42.5" is used, while
                // "42", "42.5.1" or a missing attribute are skipped.
                var split = parameterElement.Attribute("num")?.Value?.Split('.');
                if (split != null && split.Length == 2 && int.TryParse(split[0], out var menu) && int.TryParse(split[1], out var number))
                {
                    var datatype = parameterElement.Attribute("datatype")?.Value;
                    // The datatype is matched to ValueDataType ignoring case; a missing or unknown
                    // name skips the parameter.
                    if (datatype != null && System.Enum.TryParse(datatype, true, out ValueDataType dataType))
                    {
                        // A missing default is read as "0"; unparseable text also leaves 0.
                        // Invariant culture with thousands separators means "1,250.5" gives
                        // 1250.5.
                        double.TryParse(parameterElement.Attribute("default")?.Value ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var defaultValue);
                        // A missing or unparseable dpos gives 0.
                        int.TryParse(parameterElement.Attribute("dpos")?.Value ?? "0", out var decimalPlace);

                        returnData.Add(new Tuple<int, int, PValue>(menu, number, new PValue(defaultValue, decimalPlace, dataType)));
                    }
                }
            }

            return returnData;
        }

        private static bool ComparePValues(PValue val1, PValue val2)
        {
            // Two values are equal only when the numeric value, data type and precision all match.
            return val1.Value == val2.Value && val1.DataType == val2.DataType && val1.Precision == val2.Precision;
        }

        private void InitialiseImp()
        {
            try
            {
                _initializing = true;

                // Cached for Reload and Reset; it is re-resolved each time this runs because Reset
                // replaces the kernel.
                _tabNavigationService = _bootstrapper.Kernel.Get<ITabNavigationService>();
                
                _bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeCompleted +=
                    DriveModeServiceOnDriveModeChangeCompleted;

                // Any change to the solar pump configuration causes a full Reset; while
                // _initializing is set, Reset returns at once.
                _bootstrapper.Kernel.Get<ISolarPumpConfiguration>().PropertyChanged += 
                    (sender, args) => Reset();
                
                // The handler is removed before it is added, so running this again after Reset
                // never attaches SettingsInitializer twice to the same service.
                _tabNavigationService.TabVisibilityCompletedHandler -= SettingsInitializer;
                _tabNavigationService.TabVisibilityCompletedHandler += SettingsInitializer;

                var viewModel = _bootstrapper.Kernel.Get<SolarPumpViewModel>();
                viewModel.Initialize(CommandManager);
                DataContext = viewModel;

                // Only a device already marked initialized gets tab visibility set here; on a
                // first run the flag is false, so this call is skipped.
                var initialiseValue = Settings.ReadDeviceSetting<bool>(SettingSystemInitialized, false);
                if (initialiseValue)
                {
                    _tabNavigationService.SetTabVisibility();
                }
            }
            finally
            {
                _initializing = false;
            }
        }

        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();

            // When the device is online, nothing more happens here; when it is offline, a Reset
            // only follows if no drive mode change is still in progress.
            if (Device.IsOnline)
            {
                return;
            }

            if (!_bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeInProgress)
            {
                Reset();
            }
        }

        private void DriveModeServiceOnDriveModeChangeCompleted(object sender, DriveModeChangeCompletedEventArgs e)
        {
            // A successful mode change needs a full Reset; a failed one only sends the tabs back
            // to the start through Reload.
            if (e.Succeeded)
            {
                Reset();
            }
            else
            {
                Reload();
            }
        }

        private void SettingsInitializer(object sender, EventArgs e)
        {
            // Only initializers reporting IsApplicable run, in the order the kernel returns them.
            var settingsInitializers = _bootstrapper.Kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable)
                .ToList();

            foreach (var settingsInitializer in settingsInitializers)
            {
                settingsInitializer.Apply();
            }

            // Must run before the flag is written below, because ProjectInitializers reads that
            // flag to decide whether this is the first run.
            ProjectInitializers();

            var monitors = _bootstrapper.Kernel.GetAll<IParameterMonitor>().ToList();

            // Stored as the text of true, which ReadDeviceSetting<bool> reads back as true, so
            // project initializers do not run again on later passes.
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());
        }

        private void ProjectInitializers()
        {
            // perform one-time intialization

            var initialize = Settings.ReadDeviceSetting<bool>(SettingSystemInitialized, false);

            // Project initializers run only while the device setting is still false, that is, once
            // per device until its settings are cleared.
            if (!initialize)
            {
                var initializers = _bootstrapper.Kernel.GetAll<IProjectInitializer>()
                    .Where(i => i.IsApplicable).ToList();

                foreach (var projectInitializer in initializers)
                {
                    projectInitializer.Apply();
                }
            }
        }

        private void Reload()
        {
            // Skipped during initialization or a drive reset, so tab state is not reset while
            // either of them is in progress.
            if (_initializing)
            {
                return;
            }

            if (_bootstrapper.Kernel.Get<IDriveResetService>().DriveResetInProgress)
            {
                return;
            }

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
        }

        private void Reset()
        {
            if (_initializing)
            {
                return;
            }

            // The settings are captured before ClearAllDeviceSettings wipes them, and are restored
            // into the rebuilt kernel further down.
            var settingsDictionary = _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Export();

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();

            // This is to ensure we get a full restore and re-detect like after disconnect
            foreach (var parameter in Parameters.Cast<IParameter>().ToList())
            {
                parameter?.ToDefault();
            }

            Parameters.Clear();
            Settings.ClearAllDeviceSettings();

            // Rebuilds the kernel against the cleared state; this must come before the import,
            // which resolves the provider from the new kernel. The old kernel is disposed first, so
            // its coordinators stop following the device.
            _bootstrapper.Dispose();
            _bootstrapper.Initialize(this);

            try
            {
                // Guards the import so that change events it raises cannot start another Reset or
                // Reload.
                _initializing = true;
                _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Import(settingsDictionary);
            }
            finally
            {
                _initializing = false;
            }

            // Resolves the services from the new kernel and subscribes to them again, after the
            // settings have been restored.
            InitialiseImp();
        }

        public override void Dispose()
        {
            // The kernel is disposed before the base view.
            _bootstrapper.Dispose();
            base.Dispose();
        }
    }

    #region ViewDescriptor

    [ConnectViewExport]
    public class SolarPumpViewDescriptor : IConnectViewDescriptor
    {
        /// <summary>
        /// Accepts every device configuration.
        /// </summary>
        public bool IsViewApplicableForDevice(Devices.IDeviceConfiguration deviceConfig)
        {
            return true;
        }

        /// <summary>
        /// Global identifier of the Guided Setup Provided for this device
        /// </summary>
        public string Identifier => "C4FA7955-F581-49F9-BC3E-F6FAA405E2B2";
        public string Title => "Solar Pump Solution Guided Setup";
        public string Tooltip => "Solar Pump Solution Guided Setup";

        public string Description => "Software for photovoltaic and AC powered pump systems";

        public ConnectViewCategory ViewCategory => ConnectViewCategory.Other;

        public int CategoryIndex => 10000;

        public int[] SupportedDevices => new[] { 264, 265, 771, 5, 1, 2 };

        public IEnumerable<string> CompatibleModes => new List<string> {"OpenLoop", "RfcA", "RfcS", "Combined"};

        public Uri ImageUri { get; } = FenveZa.Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        /// <summary>
        /// The host shows this view only for a device that is online.
        /// </summary>
        public ViewDataMode DataMode => ViewDataMode.RequiresOnlineDevice;
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.BorderlessLight;
        public Type TheView => typeof(SolarPump);
    }

    #endregion
}
