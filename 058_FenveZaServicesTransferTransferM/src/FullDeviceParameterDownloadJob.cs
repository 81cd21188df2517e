using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using FenveZa.Core;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Transfers;
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Encapsulates a job which downloads the parameters for an entire device i.e. main drive and any available option modules.
    /// </summary>
    public sealed class FullDeviceParameterDownloadJob : CompoundJob
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly string _parameterFileName;
        private readonly IDevice _device;
        private IParameterFile _parameterFile;
        private ConnectionSettings _connectionSettings;
        private ParameterTransferOptions _transferOptions;
        private IDevice _tempDevice;
        private ITelemetryTraceAction _telemetryHandle;
        /// <summary>
        /// Initializes an new instance of the <see cref="FullDeviceParameterDownloadJob" /> class of the given <see cref="parameterFile" />
        /// </summary>
        /// <param name="parameterFile">Required. </param>
        /// <param name="device">Device associated with operation.</param>
        /// <param name="connectionSettings">The target connection settings. If null, will be deduced from the device.</param> 
        public FullDeviceParameterDownloadJob(String parameterFile, IDevice device, ConnectionSettings connectionSettings = null)
        {
            Requires.NotNull(device, "device");
            Requires.NotNullOrEmpty(parameterFile, "parameterFile");
            _device = device;
            _connectionSettings = connectionSettings;
            _parameterFileName = parameterFile;
        }

        /// <summary>
        /// Initializes an new instance of the <see cref="FullDeviceParameterDownloadJob" /> class of the given <see cref="parameterFile" />
        /// </summary>
        /// <param name="parameterFile">Required. </param>
        /// <param name="device">Device associated with operation.</param>
        /// <param name="connectionSettings">The target connection settings. If null, will be deduced from the device.</param> 
        public FullDeviceParameterDownloadJob(IParameterFile parameterFile, IDevice device, ConnectionSettings connectionSettings = null)
        {
            Requires.NotNull(device, "device");
            Requires.NotNull(parameterFile, "parameterFile");
            _device = device;
            _connectionSettings = connectionSettings;
            _parameterFile = parameterFile;
        }

        /// <summary>
        /// Initializes an new instance of the <see cref="FullDeviceParameterDownloadJob" /> class of the given <see cref="device" />
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="connectionSettings">The connection settings</param>
        public FullDeviceParameterDownloadJob(IDevice device, ConnectionSettings connectionSettings = null)
        {
            Requires.NotNull(device, "device");
            _device = device;
            _connectionSettings = connectionSettings;
        }

        /// <inheritdoc />
        public override string Title => Strings.SR.ParameterDownloadTitle;

        /// <summary>
        /// Gets the options determining how transfer is carried out. Can only be set while in Stopped state.
        /// </summary>
        public ParameterTransferOptions TransferOptions
        {
            get => _transferOptions;
            set
            {
                // Options are pushed into each child downloader, so changing them mid-run would
                // leave running and queued children inconsistent.
                if (_state != TransferState.Stopped)
                {
                    throw new InvalidOperationException("Transfer options cannot be changed if job is active or completed.");
                }
                _transferOptions = value;
                foreach (ParameterDownloader job in _jobs)
                {
                    job.TransferOptions = _transferOptions;
                }
            }
        }

        /// <inheritdoc />
        public override bool Preview()
        {
            return false;
        }

        /// <inheritdoc />
        public override bool Start()
        {
            Log.Info("Starting full device parameter download job");
            // The handle is disposed in Finish, so it spans the whole compound job including all
            // child downloads.
            _telemetryHandle = TelemetryProvider.StartChildAction("Starting full device parameter download job", TelemetryProvider.Operations.CommsOperationFileParametersDownload, null);
            TelemetryProvider.ReportConnectionSettings(_telemetryHandle, Device, "Settings");
            // Jobs are built at start time, not in the constructor, so the device's current slots
            // and the file as it is now on disk are used.
            if (CreateJobs())
            {
                if (_jobs != null)
                {
                    foreach (var job in _jobs)
                    {
                        TelemetryProvider.ReportConnectionSettings(_telemetryHandle, job.Device, job.Title);
                    }
                }
                return base.Start();
            }
            FailStart();
            return false;
        }

        private bool CreateJobs()
        {
            // Assigning through the property also pushes the default to any existing child jobs;
            // it runs while still Stopped so the setter does not throw.
            if (TransferOptions == null)
            {
                TransferOptions = ParameterTransferOptions.Default;
            }
            // Clearing makes a restart rebuild the child list instead of appending duplicates.
            _jobs.Clear();
            // A file name given to the constructor is reloaded on every start and replaces any
            // previously held parameter file.
            if (!string.IsNullOrEmpty(_parameterFileName))
            {
                // Load the file
                // With PX5 there is the checksum validation in the parameter file load
                // which would probably fail here anyway as its parsing a serialised export.xml
                // so I've not bothered with the checksum feedback here..
                try
                {
                    var pf = new ParameterFile();
                    pf.Load(_parameterFileName);
                    _parameterFile = pf;
                }
                catch (Exception)
                {
                    // Any load failure is reported as one result item and no job is added, so
                    // base.Start is never reached.
                    TransferResultList.Add(new TransferResultItem(TransferResult.Fail, ValueStatus.ConnectionFailed, Strings.SR.TransferOptionOpenException));
                    return false;
                }
            }
            // With no parameter file, each child downloads from its device into a file on its own
            // rather than writing from a file.
            if (_parameterFile == null)
            {
                AddJob(new ParameterDownloader(_device, _connectionSettings) { TransferOptions = TransferOptions });
                Log.Trace("Adding job for drive");

                if (_transferOptions.IncludeOptionModules)
                {
                    foreach (ISlot slot in _device.Slots)
                    {
                        if (slot.Device != null && slot.Device.Parameters.Any())
                        {
                            // With explicit settings each option module is addressed at the same
                            // address plus its slot number; with none, the downloader derives
                            // settings from the slot device.
                            ConnectionSettings settings = _connectionSettings == null ? null : new ConnectionSettings(_connectionSettings, new CommsAddress(_connectionSettings.Address, slot.Number));
                            AddJob(new ParameterDownloader(slot.Device, settings) { TransferOptions = TransferOptions });
                        }
                    }
                }
            }
            else
            {
                // Writing from a file needs a fresh online device so live slots and comms
                // parameters can be compared with the file; it is disposed in Finish.
                IDevice tempDevice = CreateTempOnlineDevice();
                if (tempDevice == null)
                {
                    Log.Warn("Cannot start job as unable to create online device.");
                    return false;
                }
                // The file type is mapped from the loaded file, overwriting whatever file type the
                // caller set in the options.
                if (_parameterFile.FileType == FenveZa.Parameters.ParameterFileType.Binary)
                {
                    _transferOptions.FileType = FenveZa.Transfers.ParameterFileType.UsbFlash;
                }
                else if (_parameterFile.FileType == FenveZa.Parameters.ParameterFileType.SingleFile)
                {
                    _transferOptions.FileType = FenveZa.Transfers.ParameterFileType.DriveTool;
                }
                // Without a classifier no drive job is added, and only option-module jobs, if any,
                // are created.
                if (_parameterFile.Classifier != null)
                {
                    IParameterFile tmpParamFile;

                    // We need to ensure the comms parameters in the main drive are cached first
                    // before writing to option modules so just create and start a job for the drive straight away.
                    var drive = tempDevice as IDrive;
                    bool? isRTU = drive?.ConnectionSettings?.Address.IsRTUAddress;
                    // Only for RTU addresses: if the live drive's writable comms parameters differ
                    // from the file, a saved copy with the live values is written instead so
                    // downloading does not change the link settings in use.
                    if (isRTU.GetValueOrDefault() && HasDifferentCommsParameters(tempDevice, out tmpParamFile, false) && tmpParamFile != null)
                    {
                        // Deal with the drive first, then any option modules if required
                        _parameterFile = tmpParamFile;
                    }
                    // The drive job is added before any option job so it runs first, as the
                    // comment above requires.
                    AddJob(new ParameterDownloader(tempDevice, _parameterFile.Slot(0), _connectionSettings) { TransferOptions = TransferOptions });
                    Log.Trace("Adding job for drive");
                }

                if (_transferOptions.IncludeOptionModules)
                {
                    foreach (var slotData in _parameterFile.Slots)
                    {
                        if (slotData.Parameters.Any())
                        {
                            ISlot slot = tempDevice.Slot(slotData.SlotNumber);
                            if (slot != null && slot.Device != null)
                            {
                                // Option jobs need a working comms value provider on the live slot
                                // device; otherwise the slot is skipped with a warning rather than
                                // failing the whole job.
                                if (!(slot.Device.ValueProvider is ICommsValueProvider) || !slot.Device.ValueProvider.State)
                                {
                                    Log.Warn("Cannot add job for option in slot {0} as target device value provider is not available or is in a bad state.", slotData.SlotNumber);
                                    continue;
                                }
                                // Check device matches
                                if (slot.Device.Classifier.Family.Value != slotData.Classifier.Family.Value ||
                                    (slot.Device.Classifier.DeviceType == DeviceType.Option && slot.Device.Classifier.Product.Value != slotData.Classifier.Product.Value))
                                {
                                    Log.Warn("Cannot add job for option in slot {0} as target device mismatch.", slotData.SlotNumber);
                                    continue;
                                }
                                // Passing null settings makes the downloader use the slot device's
                                // own connection.
                                AddJob(new ParameterDownloader(slot.Device, slotData, null) { TransferOptions = TransferOptions });
                                Log.Trace("Adding job for option in slot {0}", slotData.SlotNumber);
                            }
                            else
                            {
                                Log.Warn("Cannot add job for option in slot {0} as can't deduce connection settings (no device or explicit settings provided.", slotData.SlotNumber);
                            }
                        }
                    }
                }
            }
            // Returns true even when no child job was added, so base.Start runs with an empty
            // list.
            return true;
        }

        /// <summary>
        /// Helper method to create a temporary parameter file if comms parameters are different
        /// </summary>
        /// <param name="device">Target</param>
        /// <param name="tempParamFile">Created temporary parameter file.</param>
        /// <param name="includeSlots">True to also check for comms parameters within other slots</param>
        /// <returns>True if file is successfully created, false otherwise</returns>
        private bool HasDifferentCommsParameters(IDevice device, out IParameterFile tempParamFile, bool includeSlots = false)
        {
            tempParamFile = null;
            var commsParams = new List<CommsParameter>();
            IList<CommsParameter> deviceCommsParams;
            // With includeSlots false, only the given device's own slot in the file is compared.
            if (GetDifferentCommsParameters(device, out deviceCommsParams))
            {
                commsParams.AddRange(deviceCommsParams);
            }
            if (includeSlots)
            {
                // Now add in other slots
                foreach (var otherSlotData in _parameterFile.Slots.Where(s => s.Parameters.Any()))
                {
                    // Slot(...) is dereferenced directly, so a slot number in the file with no
                    // matching live slot throws here.
                    IDevice otherDevice = device.Slot(otherSlotData.SlotNumber).Device;
                    if (otherDevice != null && otherSlotData.Classifier.EqualsIgnoreVersion(otherDevice.Classifier) && GetDifferentCommsParameters(otherDevice, out deviceCommsParams))
                    {
                        commsParams.AddRange(deviceCommsParams);
                    }
                }
            }
            // Save temp file
            if (commsParams.Any())
            {
                // The copy keeps the loaded file intact; only the copy gets the live comms values
                // and is saved.
                tempParamFile = new ParameterFile(_parameterFile as ParameterFile);
                foreach (var cp in commsParams)
                {
                    tempParamFile.Slot(cp.Slot).Parameter(cp.Menu, cp.Parameter).Value = cp.Value;
                }
                tempParamFile.Save();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Helper method to return comm parameters for a given device that are different to the ones in the parameter file
        /// </summary>
        /// <param name="device">Device whose comms parameters are compared with the file.</param>
        /// <param name="deviceCommsParams">The comms parameters whose values differ from the file.</param>
        /// <returns>True if any comms parameter differs, false otherwise</returns>
        private bool GetDifferentCommsParameters(IDevice device, out IList<CommsParameter> deviceCommsParams)
        {
            deviceCommsParams = new List<CommsParameter>();
            // Search through device menus and find writable parameters with comms setup group
            // Check if the parameter value is different from the one in the loaded file.
            //  - If true, then update value in the cached file
            //  - if flase, then ignore
            foreach (var menu in device.Menus)
            {
                // Is the group used for comms settings??
                if (menu.Groups.Any(g => g.Name == "CommsSetup"))
                {
                    foreach (var p in menu.Parameters)
                    {
                        if (p.Writeable)
                        {
                            if (p.Groups.Any(g => g.Name == "CommsSetup"))
                            {
                                var fileParameter = _parameterFile.Slot(device.SlotNumber).Parameter(p.MenuNumber, p.Number);
                                // Parameters absent from the file are skipped, so only values the
                                // download would actually overwrite are kept.
                                if (fileParameter != null && fileParameter.Value != p.Value)
                                {
                                    // This is a comms param that differs to what's in the file so cache it for adding into temp file
                                    deviceCommsParams.Add(new CommsParameter(device.SlotNumber, p.MenuNumber, p.Number, p.Value));
                                }
                            }
                        }
                    }
                }
            }
            return deviceCommsParams.Any();
        }

        private IDevice CreateTempOnlineDevice()
        {
            ConnectionSettings settings = _connectionSettings;
            _tempDevice = null;
            // A missing device manager or missing connection settings returns null, which
            // CreateJobs treats as a failed start.
            var dm = IoC.TryGetInstance<IDeviceManager>();
            if (dm == null)
            {
                return null;
            }
            if (settings == null)
            {
                var dev = _device as IConnectionSettingsProvider;
                if (dev == null)
                {
                    return null;
                }
                settings = dev.Settings;
            }
            Log.Debug("Creating temporary connection for " + settings);
            return _tempDevice = dm.CreateBasicDevice(settings);
        }

        /// <inheritdoc />
        protected override void CollateResults()
        {
            base.CollateResults();
            // An empty result list after cancel means no child reported an abort, so one aborted
            // item is added unless the first child already shows Aborted.
            if (State == TransferState.Cancelled && TransferResultList.Count == 0)
            {
                // Cancel before job accepted??. Its possible that this method may be invoked prior to job being complete if
                // user pressed cancel while preview window is open.
                ITransferJob job = Jobs.FirstOrDefault();
                if (job != null && job.Result != TransferResult.Aborted)
                {
                    // Cancel may not have raised cancel on all jobs - could be cancel before job accepted - so update here..
                    var item = new TransferResultItem(TransferResult.Aborted, ValueStatus.ConnectionFailed, Strings.SR.TransferCancelledWarning);
                    TransferResultList.Add(item);
                }
            }
        }

        /// <inheritdoc />
        protected override void Finish()
        {
            // The temporary device is disposed after base.Finish, so child jobs are finished with
            // it before its connection goes away.
            base.Finish();
            _telemetryHandle?.Dispose();
            if (_tempDevice != null)
            {
                Log.Debug("Disposing of temporary connection");
                _tempDevice.Dispose();
                _tempDevice = null;
            }
        }

        private class CommsParameter
        {
            internal int Slot { get; }
            internal int Menu { get; }
            internal int Parameter { get; }
            internal PValue Value { get; }
            internal CommsParameter(int slot, int menu, int parameter, PValue value)
            {
                Slot = slot;
                Menu = menu;
                Parameter = parameter;
                Value = value;
            }
        }
    }
}
