/*
 * Defines the per-drive and per-slot properties that a drive connection watches or reads.
 * Monitored properties get a menu.parameter number, mostly found by name on the drive definition,
 * and turn each value passed to Update into a derived result such as a status caption, a mode or a
 * program status. Identified properties are instead recomputed by Refresh from the connection's
 * device identification. ConnectedOptionProgram picks a program monitor for a slot from the
 * option's classifier and moves value-monitor registrations from the old monitor to the new one,
 * so Initialise must supply the value monitor before Refresh runs.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Devices;
    using FenveZa.Services.Devices.Database;
    using global::FenveZa.Connection;
    using global::FenveZa.Identification;
    using NLog;

    /// <summary>
    /// Watches parameter 23 of the slot's setup menu; with setup menu 15 that is parameter 15.23.
    /// </summary>
    internal class MonitoredOptionStatusAppsNodeAddress : SimpleMonitoredProperty
    {
        public MonitoredOptionStatusAppsNodeAddress(int setupMenuNumber)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 23);
        }
    }

    /// <summary>
    /// Watches parameter 36 of the slot's setup menu; with setup menu 16 that is parameter 16.36.
    /// </summary>
    internal class MonitoredOptionStatusAppsNetDiag : SimpleMonitoredProperty
    {
        public MonitoredOptionStatusAppsNetDiag(int setupMenuNumber)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 36);
        }
    }

    /// <summary>
    /// Holds the drive's classifier as found by the last Refresh, which can be null.
    /// </summary>
    internal class ConnectedDriveClassifier : IIdentifiedProperty
    {
        public IClassifier Classifier { get; private set; }

        public void Refresh(IConnection connection)
        {
            Classifier = FindClassifier(connection);
        }

        /// <summary>
        /// Returns null when the identification reports an unknown device type or when no device
        /// database is registered in the container; otherwise returns the database's answer for the
        /// drive derivative and product type.
        /// </summary>
        private IClassifier FindClassifier(IConnection connection)
        {
            if (connection.DeviceIdentification.DeviceType == DeviceType.Unknown)
            {
                return null;
            }

            var deviceDatabase = IoC.TryGetInstance<IDeviceDatabase>();
            if (deviceDatabase != null)
            {
                return deviceDatabase.IsProductDerivativeSupported(connection.DeviceIdentification.DriveDerivative, connection.DeviceIdentification.ProductType);
            }

            return null;
        }
    }

    internal class ConnectedDriveStatus : SimpleMonitoredProperty
    {
        /// <summary>
        /// Named values of the status parameter, searched by Update to turn a raw value into a
        /// caption.
        /// </summary>
        private readonly IEnumerable<IEnum> _driveStatusMnemonicCaptionList;

        /// <summary>
        /// The status parameter is looked up by name; when the drive defines none, this constructor
        /// sets no parameter number and no caption list.
        /// </summary>
        public ConnectedDriveStatus(IDrive drive)
        {
            IParameter driveStatusParameter = drive.Parameter("DriveStatus");
            if (driveStatusParameter != null)
            {
                MonitoredParameterNumber = new ParameterNumber(driveStatusParameter);
                _driveStatusMnemonicCaptionList = GetMnemonicCaptions(driveStatusParameter);
            }
        }

        /// <summary>
        /// True only when the last monitored value is exactly 4; IsTripped likewise tests for
        /// exactly 9.
        /// </summary>
        public bool IsRunState
        {
            get
            {
                return MonitoredValue.AsInt == 4;
            }
        }

        public bool IsTripped
        {
            get
            {
                return MonitoredValue.AsInt == 9;
            }
        }

        public string DriveStatusCaption { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);

            // Takes the first named value whose Value equals the new raw value; when none matches,
            // the caption falls back to the localised unknown-status string.
            IEnum status = _driveStatusMnemonicCaptionList.FirstOrDefault(mc => mc.Value == newValue.AsLong);
            DriveStatusCaption = status != null ? status.Name : Strings.SR.DriveStatus_Unknown;
        }
    }

    /// <summary>
    /// Monitors the drive's software version parameter and keeps no derived state of its own.
    /// </summary>
    internal class ConnectedDriveFirmware : SimpleMonitoredProperty
    {
        public ConnectedDriveFirmware(IDrive drive)
        {
            IParameter firmwareParameter = drive.Parameter("SoftwareVersion");
            if (firmwareParameter != null)
            {
                MonitoredParameterNumber = new ParameterNumber(firmwareParameter);
            }
        }
    }

    internal class ConnectedDriveMode : SimpleMonitoredProperty
    {
        /// <summary>
        /// Snapshot of the drive's modes, taken only when the DriveMode parameter exists.
        /// </summary>
        private readonly IMode[] _driveModes;

        public ConnectedDriveMode(IDrive drive)
        {
            IParameter driveModeParameter = drive.Parameter("DriveMode");
            if (driveModeParameter != null)
            {
                MonitoredParameterNumber = new ParameterNumber(driveModeParameter);
                _driveModes = drive.Modes.ToArray();
            }
        }

        public IMode DriveMode { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);

            // DriveMode becomes null when the raw value matches no mode's Value.
            DriveMode = _driveModes.FirstOrDefault(m => m.Value == newValue.AsLong);
        }
    }

    /// <summary>
    /// Works out the drive model from the identification model string and the detected power-module
    /// count.
    /// </summary>
    internal class ConnectedModel : IIdentifiedProperty
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null when the drive defines no such parameter, in which case the module count defaults
        /// to 1.
        /// </summary>
        private readonly ParameterNumber _numberOfPowerModulesDetectedParameterNumber;
        private readonly IModel[] _models;

        public ConnectedModel(IDrive drive)
        {
            var numberOfPowerModulesDetectedParameter = drive.Parameter("NumberOfPowerModulesDetected");
            if (numberOfPowerModulesDetectedParameter != null)
            {
                _numberOfPowerModulesDetectedParameterNumber = new ParameterNumber(numberOfPowerModulesDetectedParameter);
            }

            _models = drive.Models.ToArray();
        }

        public IModel Model { get; private set; }

        public void Refresh(IConnection connection)
        {
            Model = FindModel(connection);
        }

        private IModel FindModel(IConnection connection)
        {
            if (connection.DeviceIdentification.DeviceType == DeviceType.Unknown)
            {
                return null;
            }

            var modelString = connection.DeviceIdentification.Model;
            var numberOfPowerModules = GetNumberOfPowerModules(connection);
            // The parse receives the model string, the module count and all models of the drive
            // definition; a null result is logged as a warning and is still stored in Model.
            var model = DatabaseClient.Functions.ParseModelString(modelString, numberOfPowerModules, _models);
            if (model == null)
            {
                Logger.Warn("Model not found for " + modelString);
            }

            return model;
        }

        /// <summary>
        /// Reads the count directly from the connection rather than through the value monitor: a
        /// good read of 3 gives 3, while a failed read, 0 or a negative value gives 1.
        /// </summary>
        private int GetNumberOfPowerModules(IConnection connection)
        {
            if (_numberOfPowerModulesDetectedParameterNumber != null)
            {
                var value = connection.GetValue(_numberOfPowerModulesDetectedParameterNumber.Menu, _numberOfPowerModulesDetectedParameterNumber.Parameter);
                if (value.StatusOk && value.AsInt >= 1)
                {
                    return value.AsInt;
                }
            }

            return 1;
        }
    }

    /// <summary>
    /// Tracks the program status of the option in one slot by delegating to a program monitor that
    /// is chosen per option type and can be replaced on each Refresh.
    /// </summary>
    internal class ConnectedOptionProgram : IMonitoredProperty
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly int _setupMenuNumber;
        /// <summary>
        /// Set by Initialise and reused by Refresh to register the chosen program monitor's
        /// parameters and remove the previous one's.
        /// </summary>
        private IValueMonitor _valueMonitor;
        private MonitoredOptionProgram _monitoredOptionProgram;

        public ConnectedOptionProgram(int setupMenuNumber, int slotNumber)
        {
            _setupMenuNumber = setupMenuNumber;
            SlotNumber = slotNumber;
        }

        public int SlotNumber { get; }

        public Segments.Values.DeviceStatus ProgramStatus { get; private set; }

        public void Initialise(IValueMonitor valueMonitor)
        {
            _valueMonitor = valueMonitor;
        }

        /// <summary>
        /// False while no program monitor is chosen, so updates for this slot are ignored until
        /// Refresh selects one.
        /// </summary>
        public bool DetermineRelevance(ParameterNumber parameterNumber)
        {
            return _monitoredOptionProgram != null && _monitoredOptionProgram.DetermineRelevance(parameterNumber);
        }

        public void Update(ParameterNumber parameterNumber, PValue newValue)
        {
            if (_monitoredOptionProgram != null)
            {
                _monitoredOptionProgram.Update(parameterNumber, newValue);

                // The status is copied from the program monitor only after it has processed the
                // value.
                var monitoredOptionProgram = _monitoredOptionProgram;
                if (monitoredOptionProgram != null)
                {
                    ProgramStatus = monitoredOptionProgram.ProgramStatus;
                }
            }
        }

        /// <summary>
        /// The monitor type follows the option's classifier: one product group uses OpAppDplStatus,
        /// another SetupProgramStatus, each only when the setup menu has that parameter and it is
        /// visible; any other option, or a null option, gets no monitor.
        /// </summary>
        public void Refresh(IDevice basicOption)
        {
            MonitoredOptionProgram monitoredOptionProgram = null;
            if (basicOption != null)
            {
                var setupMenu = basicOption.Menu("SetUp");
                if (Products.IsOneOf(basicOption.Classifier, new[] { 65840, 65844 }))
                {
                    var parOpAppDplStatus = setupMenu?.Parameter("OpAppDplStatus");
                    if (parOpAppDplStatus != null && parOpAppDplStatus.Visible)
                    {
                        monitoredOptionProgram = new MonitoredOptionProgramApps(_setupMenuNumber, parOpAppDplStatus);
                    }
                }
                else if (Products.IsOneOf(basicOption.Classifier, new[] { 65847, 65848, 65846 }))
                {
                    var parSetupProgramStatus = setupMenu?.Parameter("SetupProgramStatus");
                    if (parSetupProgramStatus != null && parSetupProgramStatus.Visible)
                    {
                        monitoredOptionProgram = new MonitoredOptionProgramMci(_setupMenuNumber, parSetupProgramStatus);
                    }
                }
            }

            // Remove old monitors if they are being changed
            if (monitoredOptionProgram != _monitoredOptionProgram)
            {
                // A non-null choice is always a new object, so the old registrations are dropped
                // whenever a monitor existed; only two nulls skip this step.
                _monitoredOptionProgram?.RemoveMonitors(_valueMonitor);
            }

            if (monitoredOptionProgram == null)
            {
                Logger.Debug($"Defined slot {SlotNumber} to omit monitoring");
                // With no monitor the status is reset to the type's default, so a removed option
                // does not keep showing its last status.
                ProgramStatus = default(Segments.Values.DeviceStatus);
            }
            else
            {
                Logger.Debug($"Defined slot {SlotNumber} to monitor parameter using {monitoredOptionProgram.GetType().Name}.");
                // Relies on Initialise having supplied the value monitor beforehand.
                monitoredOptionProgram.Initialise(_valueMonitor);
            }

            _monitoredOptionProgram = monitoredOptionProgram;
        }

        public void RemoveMonitors(IValueMonitor valueMonitor)
        {
            _monitoredOptionProgram?.RemoveMonitors(valueMonitor);
        }
    }
}
