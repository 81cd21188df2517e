using System;
using System.IO;
using System.Linq;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Setup.Telemetry;
using FenveZa.Slots;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Uploads a drive and each fitted option module that has parameters into one shared parameter
    /// file. One child uploader is created per device, in the order drive first, then slots in
    /// enumeration order.
    /// </summary>
    public sealed class FullDeviceParameterUploadJob :  CompoundJob
    {

        #region Progress monitoring

        /// <inheritdoc />
        public override string Title => SR.ParameterUploadTitle;

        #endregion Progress monitoring

        #region Fields and properties

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IParameterFile _parameterFile;
        /// <summary>
        /// This can be null. A null value means the option modules are added to the file and custom
        /// menu definitions are left out.
        /// </summary>
        private ParameterTransferOptions _transferOptions;
        private ITelemetryTraceAction _telemetryHandle;

        /// <summary>
        /// Gets or sets the transfer options.
        /// </summary>
        /// <value>The transfer options. Cannot be changed if job is active or complete.</value>
        public ParameterTransferOptions TransferOptions
        {
            get => _transferOptions;
            set
            {
                // The new options are pushed to every child uploader, so they can only change
                // before any child has started.
                if (_state != TransferState.Idle) throw new InvalidOperationException("Transfer options cannot be changed if job is active or completed.");
                _transferOptions = value;
                foreach (var job in _jobs)
                {
                    ((ParameterUploader)job).TransferOptions = _transferOptions;
                }
            }
        }

        #endregion Fields and properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceParameterUploadJob"/> class.
        /// </summary>
        /// <param name="device">device to upload from</param>
        /// <param name="parameterFile">filename to upload to</param>
        /// <param name="options">upload job options</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public FullDeviceParameterUploadJob(IDevice device, string parameterFile, ParameterTransferOptions options = null)
        {
            if (device == null) throw new ArgumentNullException(nameof(device), SR.DeviceNullExceptionDetail);
            // An existing file at this path is deleted before the upload. A failure to delete is
            // swallowed, so construction still goes ahead.
            if (string.IsNullOrEmpty(parameterFile)) throw new ArgumentException(nameof(parameterFile));

            // delete the created file if it exists
            try
            {
                if (File.Exists(parameterFile)) File.Delete(parameterFile);
            }
            catch { }


            _parameterFile = new ParameterFile();
            _parameterFile.Create(parameterFile);

            // The file is set up from the device before the jobs are created, because the
            // uploaders are handed this same file.
            InitialiseParameterFile(_parameterFile, device, options);

            _transferOptions = options;
            CreateJobs(device);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceParameterUploadJob"/> class.
        /// </summary>
        /// <param name="device">device to upload from</param>
        /// <param name="parameterFile">param file</param>
        /// <param name="options">upload options.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public FullDeviceParameterUploadJob(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options = null)
        {
            if (device == null) throw new ArgumentNullException(nameof(device), SR.DeviceNullExceptionDetail);
            if (parameterFile == null) throw new ArgumentNullException(nameof(parameterFile));
            // A caller-supplied file is reset through Create and stamped with this device's
            // identity, so its earlier contents are not kept.
            InitialiseParameterFile(parameterFile, device, options);
            _parameterFile = parameterFile;
            _transferOptions = options;
            CreateJobs(device);
        }

        #endregion Constructors

        /// <summary>
        /// Start the upload jobs.
        /// </summary>
        public override bool Start()
        {
            Log.Info("Starting full device parameter upload job");
            // The telemetry action opened here is closed in Finish. Child connection settings are
            // reported against it before the children start.
            _telemetryHandle = TelemetryProvider.StartChildAction("Starting full device parameter upload job", TelemetryProvider.Operations.CommsOperationFileParametersUpload);

            if (_jobs != null)
            {
                foreach (var job in _jobs)
                {
                    TelemetryProvider.ReportConnectionSettings(_telemetryHandle, job.Device, job.Title);
                }
            }

            return base.Start();
        }

        /// <inheritdoc />
        protected override void Finish()
        {
            base.Finish();

            // This runs after base.Finish, so the telemetry action covers the whole compound job.
            // It is null if Start was never called.
            _telemetryHandle?.Dispose();
        }

        #region Internal methods

        /// <summary>
        /// Creates the upload jobs for the device and its option modules.
        /// </summary>
        /// <param name="device"></param>
        /// <exception cref="System.ArgumentNullException">device or its classifier is null.</exception>
        private void CreateJobs(IDevice device)
        {
            // The classifier is checked here as well as the device, because it decides whether
            // slot jobs are added.
            if (device == null || device.Classifier == null) throw new ArgumentNullException(nameof(device), SR.DeviceNullExceptionNoClassifier);

            Log.Trace("Creating jobs for device {0}", device.Classifier);

            // create a job to upload the drive 

            var duj = new ParameterUploader(device, _parameterFile) { TransferOptions = TransferOptions };
            _jobs.Add(duj);

            // Only drives get extra jobs for their slot devices. Other device types upload just
            // themselves.
            if (device.Classifier.DeviceType == DeviceType.Drive)
            {
                // create a job for each option module that has parameters
                foreach (var slot in device.Slots)
                {
                    // Slots that are empty, unclassified, or have no parameters get no job. This
                    // filter does not check IncludeOptionModules, unlike InitialiseParameterFile.
                    if (slot.Device != null && slot.Device.Classifier != null && slot.Device.Parameters.Any())
                    {
                        duj = new ParameterUploader(slot.Device, _parameterFile) { TransferOptions = TransferOptions };
                        _jobs.Add(duj);
                        Log.Trace("Adding job for option in slot {0}", slot.Number);
                    }
                }
            }
        }

        /// <summary>
        /// Initialises the parameter file.
        /// </summary>
        /// <param name="pf"></param>
        /// <param name="device"></param>
        /// <param name="options"></param>
        private void InitialiseParameterFile(IParameterFile pf, IDevice device, ParameterTransferOptions options)
        {
            pf.Create();
            pf.Classifier = device.Classifier;
            pf.Model = device.Model;
            pf.Region = device.Region;
            pf.Mode = device.Mode;

            if (options != null && options.IncludeCustomMenuDefinitions)
            {
                // This is OR-ed in, so any serialisation flags already on the file are kept.
                pf.ParameterSerialisationOptions |= ParameterSerialisationOptions.AllMenus;
            }

            // Options are listed in the file for every occupied slot, even modules that have no
            // parameters and so get no upload job.
            if (options == null || options.IncludeOptionModules)
            {
                foreach (var slot in device.Slots)
                {
                    if (slot.Device != null) pf.AddOption(slot.Number, slot.Device.Classifier);
                }
            }
        }

        #endregion Internal methods
    }
}
