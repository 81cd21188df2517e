/*
 * Manages one live link to a drive over the service network and turns its parameter updates into
 * property-change events for the project overview. The constructor builds a fixed list of drive
 * properties followed by four properties for each of four slots. Initialise opens the connection
 * and value monitor and hands the monitor to every monitored property; Refresh identifies the
 * drive and its slot options; Deactivate and Dispose tear these down. Incoming values flow through
 * OnValueMonitor_ParameterValueReturn to each property that claims the parameter, with drive
 * status and mode also feeding the run-speed property, and one ConnectedPropertyChanged event per
 * updated property. Renaming is delegated to the drive-name property.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Connections
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using FenveZa.ActivityShell.Application.Objects;
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName;
    using FenveZa.Connect.Views.ProjectOverview.Events;
    using FenveZa.Connection;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Devices;
    using FenveZa.Services.Devices.Connections;
    using FenveZa.Services.Devices.Database;
    using FenveZa.Slots;
    using global::FenveZa.Connection;
    using global::FenveZa.Identification;
    using NLog;

    internal class DriveConnection : IDisposable, IRenamable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; the Lazy wrapper means the connection
        /// manager is only resolved when Initialise first reads Value.
        /// </summary>
        [Import]
        private Lazy<IConnectionManager> _connectionManager;
        [Import]
        private IDeviceManager _deviceManager;
        private readonly ConnectionSettings _connectionSettings;
        private readonly IConnectedDriveName _connectedDriveName;
        private readonly ConnectedRunSpeed _connectedRunSpeed;
        private readonly ConnectedDriveClassifier _connectedDriveClassifier;
        private readonly IEnumerable<IConnectedProperty> _connectedProperties;
        private readonly ParameterNumber _driveStatusParameterNumber;
        private IConnection _connection;
        private IValueMonitor _valueMonitor;
        /// <summary>
        /// Nullable so that the first value assigned, even false, counts as a change and raises
        /// HasActiveCommsChanged.
        /// </summary>
        private bool? _hasActiveComms;

        internal DriveConnection(IDrive drive)
        {
            IoC.SatisfyImports(this);

            // Copies the drive's settings but forces the service-network protocol, so this link
            // uses that protocol whatever the drive's own setting is.
            _connectionSettings = new ConnectionSettings(drive.ConnectionSettings)
            {
                TargetCommsProtocol = TargetCommsProtocol.ServiceNetwork
            };

            // The order of additions sets the order in which properties are visited by the update
            // handler and reported by RaiseConnectedPropertyChangedEvents.
            var connectedProperties = new List<IConnectedProperty>();

            _connectedDriveName = ConnectedDriveNameFactory.Create(drive);
            connectedProperties.Add(_connectedDriveName);

            var connectedDriveStatus = new ConnectedDriveStatus(drive);
            // Kept so the update handler can recognise the status parameter and set HasActiveComms
            // from it; the handler compares it through a null-conditional call.
            _driveStatusParameterNumber = connectedDriveStatus.MonitoredParameterNumber;
            connectedProperties.Add(connectedDriveStatus);

            connectedProperties.Add(new ConnectedTrip(drive));

            _connectedRunSpeed = new ConnectedRunSpeed(drive);
            connectedProperties.Add(_connectedRunSpeed);

            connectedProperties.Add(new ConnectedDriveProgram(drive));

            connectedProperties.Add(new ConnectedDriveMode(drive));

            _connectedDriveClassifier = new ConnectedDriveClassifier();
            connectedProperties.Add(_connectedDriveClassifier);

            connectedProperties.Add(new ConnectedModel(drive));

            connectedProperties.Add(new ConnectedDriveFirmware(drive));

            // Slots are created before the list is frozen, so each slot's four properties are
            // appended after the drive's own.
            SlotConnections = CreateSlotConnections();
            foreach (SlotConnection connection in SlotConnections)
            {
                connectedProperties.Add(connection.ConnectedSlotClassifier);
                connectedProperties.Add(connection.ConnectedSlotFirmware);
                connectedProperties.Add(connection.ConnectedOptionStatus);
                connectedProperties.Add(connection.ConnectedOptionProgram);
            }

            _connectedProperties = connectedProperties.ToArray();
        }

        internal event EventHandler HasActiveCommsChanged;

        internal event EventHandler<ConnectedPropertyChangedEventArgs> ConnectedPropertyChanged;

        public SlotConnection[] SlotConnections { get; }

        public bool HasActiveComms
        {
            get
            {
                // An unknown state (null) reads as false.
                return _hasActiveComms == true;
            }
            private set
            {
                // Only a real change logs and raises the event; repeated equal values are ignored.
                if (_hasActiveComms != value)
                {
                    Logger.Trace($"Changing HasActiveComms to {value} for '{_connectionSettings}'.");
                    _hasActiveComms = value;
                    HasActiveCommsChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public void Dispose()
        {
            // Slot connections drop their classifier subscriptions before the monitor and
            // connection are released.
            foreach (SlotConnection slotConnection in SlotConnections)
            {
                slotConnection.Dispose();
            }

            Deactivate();
        }

        /// <summary>
        /// Drops the monitor and the connection (until the next Initialise), keeping the slots.
        /// </summary>
        internal void Deactivate()
        {
            // Unsubscribing before disposing keeps late updates from reaching this object; nulling
            // the fields lets a later Initialise start afresh.
            if (_valueMonitor != null)
            {
                _valueMonitor.ParameterValueReturn -= OnValueMonitor_ParameterValueReturn;
                _valueMonitor.Dispose();
                _valueMonitor = null;
            }

            if (_connection != null)
            {
                _connection.Terminate();
                _connection = null;
            }
        }

        /// <summary>
        /// Must run before Refresh, RaiseConnectedPropertyChangedEvents and Rename, which all use
        /// the connection stored here.
        /// </summary>
        internal void Initialise()
        {
            Logger.Info($"Initialising connection for '{_connectionSettings.Address}'.");

            var sw = new Stopwatch();
            sw.Start();

            // Requests a connection in the established state with conditional polling.
            _connection = _connectionManager.Value.GetConnection(_connectionSettings, InitialConnectionState.Established, ConnectionOptions.PollConditionally);

            _valueMonitor = _connection.GetMonitor(this);
            _valueMonitor.ParameterValueReturn += OnValueMonitor_ParameterValueReturn;

            // Each monitored property receives the monitor so it can register the parameters it
            // watches.
            foreach (IMonitoredProperty monitoredProperty in _connectedProperties.OfType<IMonitoredProperty>())
            {
                monitoredProperty.Initialise(_valueMonitor);
            }

            sw.Stop();
            Logger.Trace($"GetConnection for '{_connectionSettings}' took ({sw.ElapsedMilliseconds}ms).");

            Logger.Info($"Initialised connection for '{_connectionSettings}'.");
        }

        internal void Refresh()
        {
            Logger.Info($"Starting refresh of drive connection for '{_connectionSettings}'.");
            
            var sw = new Stopwatch();
            sw.Start();

            // Identification comes first because the drive classifier lookup reads the
            // connection's DeviceIdentification.
            _connection.Identify(null);

            // This method looks the drive classifier up only while it is still unknown; once found
            // it is kept across refreshes.
            if (_connectedDriveClassifier.Classifier == null)
            {
                _connectedDriveClassifier.Refresh(_connection);
            }

            // Without a drive classifier no basic device can be built, so slot visibility, slot
            // type and option monitors keep their previous state.
            if (_connectedDriveClassifier.Classifier != null)
            {
                IDevice basicDrive = _deviceManager.CreateBasicDevice(_connectedDriveClassifier.Classifier);

                foreach (SlotConnection slotConnection in SlotConnections)
                {
                    IClassifier optionClassifier = slotConnection.ConnectedSlotClassifier.Classifier;
                    // A slot with no identified option is still refreshed, with a null option,
                    // which clears its option program monitor.
                    IDevice basicOption = optionClassifier != null
                        ? _deviceManager.CreateBasicDevice(optionClassifier)
                        : null;

                    slotConnection.Refresh(_connection, basicDrive, basicOption);
                }
            }

            sw.Stop();
            Logger.Info($"Refresh of drive connection for '{_connectionSettings}' took ({sw.ElapsedMilliseconds}ms).");
        }

        /// <summary>
        /// Returns true only when a connection exists and the write reports OK; a missing
        /// connection, any other status or an exception gives false, and the exception is logged.
        /// </summary>
        internal bool WriteParameterValue(int menuNumber, int parameterNumber, PValue pvalue)
        {
            if (_connection != null)
            {
                try
                {
                    return _connection.SetValue(menuNumber, parameterNumber, pvalue) == ValueStatus.OK;
                }
                catch (Exception e)
                {
                    Logger.Warn($"Failed to write value {pvalue} to parameter {menuNumber}.{parameterNumber}: {e.Message}");
                    // continue
                }
            }

            return false;
        }

        /// <summary>
        /// Identified properties are re-read from the connection before their events are raised;
        /// monitored properties only report the values they already hold.
        /// </summary>
        /// <param name="refreshAll">Asks for every property's event; this version always raises them all.</param>
        internal void RaiseConnectedPropertyChangedEvents(bool refreshAll = false)
        {
            // Events for all identified properties are raised before any monitored-property event,
            // each group in construction order.
            foreach (var identifiedProperty in _connectedProperties.OfType<IIdentifiedProperty>())
            {
                identifiedProperty.Refresh(_connection);

                ConnectedPropertyChanged?.Invoke(this, new ConnectedPropertyChangedEventArgs(identifiedProperty));
            }

            foreach (var monitoredProperty in _connectedProperties.OfType<IMonitoredProperty>())
            {
                ConnectedPropertyChanged?.Invoke(this, new ConnectedPropertyChangedEventArgs(monitoredProperty));
            }
        }

        /// <summary>
        /// Builds slots 1 to 4; each SlotConnection maps its number to a setup menu.
        /// </summary>
        private SlotConnection[] CreateSlotConnections()
        {
            var slotConnections = new List<SlotConnection>();
            for (int slotNumber = 1; slotNumber <= 4; ++slotNumber)
            {
                var slotConnection = new SlotConnection(slotNumber);
                slotConnections.Add(slotConnection);
            }

            return slotConnections.ToArray();
        }

        private void OnValueMonitor_ParameterValueReturn(int menuNumber, int parNumber, PValue value)
        {
            Logger.Trace($"Parameter {menuNumber}.{parNumber} changed to {value} (status={value.Status}) on connection {_connectionSettings.Address}.");

            var changedParameterNumber = new ParameterNumber(menuNumber, parNumber);

            // Drive Connection Status
            if (_driveStatusParameterNumber?.Equals(changedParameterNumber) == true)
            {
                // Every update of the status parameter sets HasActiveComms from the value's
                // status: a good read marks comms active, a failed read marks them inactive.
                HasActiveComms = value.StatusOk;
            }

            foreach (IMonitoredProperty monitoredProperty in _connectedProperties.OfType<IMonitoredProperty>())
            {
                // Every property that claims the parameter is updated, so one value can reach
                // several properties.
                if (monitoredProperty.DetermineRelevance(changedParameterNumber))
                {
                    monitoredProperty.Update(changedParameterNumber, value);

                    var connectedDriveStatus = monitoredProperty as ConnectedDriveStatus;
                    if (connectedDriveStatus != null)
                    {
                        // The run-speed property is told whether the drive is running before the
                        // status event is raised.
                        _connectedRunSpeed.IsRunState = connectedDriveStatus.IsRunState;
                    }
                    else
                    {
                        var connectedDriveMode = monitoredProperty as ConnectedDriveMode;
                        if (connectedDriveMode != null)
                        {
                            // A mode change switches the run-speed property's mode; DriveMode may
                            // be null when the value matched no mode.
                            _connectedRunSpeed.ChangeMode(connectedDriveMode.DriveMode);
                        }
                    }

                    // Raised once per property that handled this value.
                    ConnectedPropertyChanged?.Invoke(this, new ConnectedPropertyChangedEventArgs(monitoredProperty));
                }
            }
        }

        #region IRenamable

        /// <summary>
        /// Indicates whether the object may be renamed.
        /// </summary>
        /// <param name="currentName">The return value is the current name of the object that can be renamed.</param>
        /// <remarks>
        /// You should return <see langword="false"/> (and <see langword="null"/> for <paramref name="currentName"/>) if the object may not be renamed,
        /// under any circumstances.  That is, it should not appear in the user interface with editable name editor.
        /// </remarks>
        /// <returns>
        /// <see langword="true"/> if the object may be renamed.
        /// </returns>
        public bool CanRename(out string currentName)
        {
            // Always reports the connection as renamable, with the current name taken from the
            // drive-name property.
            currentName = _connectedDriveName.DriveName;
            return true;
        }

        /// <summary>
        /// Validates the new name of the object.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="errorMessage">The return value is an error message if the new name is known to be invalid.</param>
        /// <returns><see langword="true"/> if the new name is known to be valid; otherwise, <see langword="false"/>.</returns>
        public bool IsValidName(string newName, out string errorMessage)
        {
            // No error text is produced; validity is decided entirely by the drive-name property.
            errorMessage = null;
            return _connectedDriveName.IsValidDriveName(newName);
        }

        /// <summary>
        /// Renames the object to the specified name.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public bool Rename(string newName)
        {
            // Writes through the current connection, so renaming depends on Initialise having run.
            return _connectedDriveName.Rename(_connection, newName);
        }

        #endregion
    }
}
