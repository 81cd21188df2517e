/*
 * Dialog context that gathers what is needed to create a new drive: name, drive type and firmware
 * version classifiers, model, mode, region, option modules and communication address settings.
 * Once MEF has filled the imported services, OnImportsSatisfied calls ResetToDefaults. That method
 * seeds the dialog from the last device in the current project, or only a generated name when the
 * project has none, and builds the address view model. Choosing a drive type rebuilds the firmware
 * version list and selects its newest entry, each classifier change raising ClassifierChanged.
 * IsValid is recomputed whenever the UI queries IDataErrorInfo or the address view model reports
 * an IsValid change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Dialogs.Validators;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.Dialogs.Contexts
{
    [Export(typeof(INewDriveDialogContext))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewDriveDialogContext : DialogContext, INewDriveDialogContext, INewDriveContext, IDataErrorInfo, IPartImportsSatisfiedNotification
    {
        #region Imports

        /// <summary>
        /// These imported fields are null until MEF composition completes, so ResetToDefaults and
        /// anything using these services needs OnImportsSatisfied to have run.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        [Import]
        private IClassifierProtocolFinder _classifierProtocolFinder;

        [Import]
        private IDriveNameGenerator _driveNameGenerator;

        [Import]
        private IDeviceManager _deviceManager;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the name, classifier, mode and region rules used both by GetIsValid and by the
        /// IDataErrorInfo indexer.
        /// </summary>
        private readonly NewDriveValidator _validator;
        private string _driveName;
        /// <summary>
        /// _classifier backs FirmwareVersionClassifier, the versioned selection;
        /// _driveTypeClassifier backs DriveTypeClassifier, which is compared ignoring version.
        /// </summary>
        private IClassifier _classifier;
        private IClassifier _driveTypeClassifier;
        private IEnumerable<IClassifier> _firmwareVersionClassifiers;
        private IModel _model;
        private IMode _mode;
        private IRegion _region;

        #endregion

        public NewDriveDialogContext()
        {
            _validator = new NewDriveValidator();
        }

        #region Events

        /// <summary>
        /// Raised with the property name "DriveTypeClassifier" or "FirmwareVersionClassifier" and
        /// the new value whenever either classifier changes.
        /// </summary>
        public event EventHandler<ClassifierChangedEventArgs> ClassifierChanged;

        #endregion

        #region Properties

        public String DriveName
        {
            get { return _driveName; }
            set
            {
                if (_driveName != value)
                {
                    _driveName = value;
                    this.RaisePropertyChanged(() => DriveName);
                }
            }
        }

        public IClassifier DriveTypeClassifier
        {
            get { return _driveTypeClassifier; }
            set
            {
                // Going from null to a value counts as a change; otherwise only a difference
                // beyond version counts, so assigning another version of the same drive type does
                // nothing here.
                if ((_driveTypeClassifier == null && value != null) ||
                    (_driveTypeClassifier?.EqualsIgnoreVersion(value) == false))
                {
                    _driveTypeClassifier = value;
                    // ResetToDefaults assigns DriveTypeClassifier before it creates
                    // CommsAddressProperties, so the address view model can still be null at this
                    // point.
                    if (CommsAddressProperties != null)
                    {
                        CommsAddressProperties.IsIPAddress = IsEthernetDriveType(_driveTypeClassifier);
                    }
                    this.RaisePropertyChanged(() => DriveTypeClassifier);
                    this.RaisePropertyChanged(() => IsClassifierSelected);
                    RaiseClassifierChanged("DriveTypeClassifier", value);

                    // when the drive type changes the list of versions must change too
                    FirmwareVersionClassifiers = GetVersions();
                    // The first entry is the newest version because GetVersions sorts by version
                    // descending; an empty list gives null, which makes IsClassifierSelected
                    // false.
                    FirmwareVersionClassifier = FirmwareVersionClassifiers?.FirstOrDefault();
                }
            }
        }

        public IEnumerable<IClassifier> FirmwareVersionClassifiers
        {
            get { return _firmwareVersionClassifiers; }
            private set
            {
                // For these sequences Equals compares references, and GetVersions returns a new
                // LINQ query each call, so every drive type change counts as a new list.
                if (!Equals(value, FirmwareVersionClassifiers))
                {
                    _firmwareVersionClassifiers = value;
                    this.RaisePropertyChanged(() => FirmwareVersionClassifiers);
                    FirmwareVersionClassifier = FirmwareVersionClassifiers?.FirstOrDefault();
                }
            }
        }

        public IClassifier FirmwareVersionClassifier
        {
            get { return _classifier; }
            set
            {
                if (!Equals(_classifier, value))
                {
                    _classifier = value;
                    // The IP-address mode is derived again from the chosen version's protocol, not
                    // only from the drive type.
                    if (CommsAddressProperties != null)
                    {
                        CommsAddressProperties.IsIPAddress = IsEthernetDriveType(_classifier);
                    }
                    this.RaisePropertyChanged(() => FirmwareVersionClassifier);
                    this.RaisePropertyChanged(() => IsClassifierSelected);
                    RaiseClassifierChanged("FirmwareVersionClassifier", value);
                }
            }
        }

        public bool VersionSelectorVisible
        {
            get { return false; }
        }

        public IModel Model
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    _model = value;
                    this.RaisePropertyChanged(() => Model);
                }
            }
        }

        /// <summary>
        /// Depends on the version selection, not the drive type, so a drive type with no supported
        /// versions still reads as not selected.
        /// </summary>
        public bool IsClassifierSelected
        {
            get { return _classifier != null; }
        }

        public CommsAddressPropertiesViewModel CommsAddressProperties { get; private set; }

        /// <summary>
        /// Like the other address members below, this reads CommsAddressProperties and so needs
        /// ResetToDefaults to have run first.
        /// </summary>
        public CommsAddress CommsAddress
        {
            get
            {
                return CommsAddressProperties.NewCommsAddress;
            }
        }


        public Int32 BaudRate
        {
            get { return CommsAddressProperties.BaudRate; }
        }

        public ConnectionSettings ConnectionSettings
        {
            get
            {
                // Built anew on each read from the current address and baud rate.
                return new ConnectionSettings(CommsAddress, BaudRate);
            }
            set
            {
            }
        }

        public Boolean DhcpEnabled
        {
            get
            {
                // DHCP counts as enabled only when the DHCP option is shown and switched on.
                return CommsAddressProperties.ShowDhcp && CommsAddressProperties.DhcpEnabled;
            }
        }

        public IPAddress Netmask
        {
            get
            {
                // Netmask and gateway are returned only while their fields are shown; otherwise
                // null.
                return CommsAddressProperties.ShowNetmask ? CommsAddressProperties.Netmask : null;
            }
        }

        public IPAddress GatewayAddress
        {
            get
            {
                return CommsAddressProperties.ShowGateway ? CommsAddressProperties.GatewayAddress : null;
            }
        }

        /// <summary>
        ///     The selected drive operating mode.
        /// </summary>
        public IMode Mode
        {
            get { return _mode; }
            set
            {
                if (Equals(_mode, value))
                {
                    return;
                }
                _mode = value;
                RaisePropertyChanged("Mode");
            }
        }

        /// <summary>
        ///     The selected drive region if the drive supports region selection.
        /// </summary>
        public IRegion Region
        {
            get { return _region; }
            set
            {
                if (Equals(_region, value))
                {
                    return;
                }
                _region = value;
                RaisePropertyChanged("Region");
            }
        }

        public IDictionary<Int32, IClassifier> OptionModules { get; set; }

        /// <summary>
        /// Whether the new drive has a four-quadrant power stage (the drive factory then sets its power stage
        /// identifier).
        /// </summary>
        public bool FourQuadrantPowerStage { get; set; }

        #endregion

        #region Methods

        private bool IsEthernetDriveType(IClassifier classifier)
        {
            // True only when the finder reports the Ethernet serial tunnel protocol; a null
            // protocol compares unequal and gives false.
            Protocol? driveProtocol = _classifierProtocolFinder.GetProtocol(classifier);

            return driveProtocol == Protocol.EthernetSerialTunnel;
        }

        private void ResetToDefaults()
        {
            // Assumes a project is loaded, since CurrentProject is used without a check.
            var project = _projectManager.CurrentProject;
            // generate the default comm addresses for ethernet and serial
            CommsAddress ethernetAddress = project.GetNextCommsAddress(Protocol.EthernetSerialTunnel);
            //  If there are no RTU devices in the project, then default RTU address settings are used
            CommsAddress rtuCommAddress = project.GetNextCommsAddress(Protocol.RTU) ??
                                          CommsAddress.CreateRTUAddress(1, -1, 0x01);
            // Ethernet is the fallback; it is swapped for the RTU address only when the last
            // device provides connection settings whose protocol is RTU.
            var defaultProtocolAddress = ethernetAddress;

            //Get the last drive in the project, as we will use the configuration of this as the default settings in the dialog
            var defaultDrive = _projectManager.CurrentProject.Devices.LastOrDefault();
            if (defaultDrive != null)
            {
                var configuration = defaultDrive.Classifier;
                // Matches a supported drive by device type, family and product but not version, so
                // the type selector starts on the same kind of drive as the last one; the setter
                // then fills the version list.
                DriveTypeClassifier = _deviceManager.SupportedDrives
            .FirstOrDefault(c => c.DeviceType == configuration.DeviceType
                                 &&
                                 c.Family.Equals(configuration.Family)
                                 &&
                                 c.Product.Equals(configuration.Product));

                // Assigned to backing fields, so name, mode and region skip change notifications
                // during initialisation.
                _driveName = _driveNameGenerator.GenerateUniqueDeviceName(project, defaultDrive.DisplayName);
                _mode = defaultDrive.Mode;

                _region = defaultDrive.Region;
                
                var defaultDrivesSettings = (defaultDrive as IConnectionSettingsProvider);
                if (defaultDrivesSettings != null)
                {
                    //We want the default to ethernet or rtu depending on the protocol of the default drive
                    defaultProtocolAddress = (defaultDrivesSettings.Settings.Protocol == Protocol.RTU) ? rtuCommAddress : ethernetAddress;
                }
            }
            else
            {
                _driveName = _driveNameGenerator.GenerateUniqueDeviceName(project);
            }
			
            // Starts on the chosen default protocol while holding both the Ethernet and RTU
            // defaults, so the user can switch protocol in the dialog.
            CommsAddressProperties = new CommsAddressPropertiesViewModel(defaultProtocolAddress)
            {
                AllowProtocolChange = true,
                ShowProtocol = true,
                DefaultIPAddress = ethernetAddress,
                DefaultRtuAddress = rtuCommAddress,
                // ethernet drives get shown netmask and gateway only if dhcp is disabled; these are not relevant to serial drives
                ShowNetmask = true,
                ShowDhcp = true,
                DhcpEnabled = false, //The Default for a new drive should have DHCP set to false.
                EnableNetmaskAndGatewayIfDhcpSet = false
            };
            // Lets address validity changes feed back into this context's IsValid.
            CommsAddressProperties.PropertyChanged += OnCommsAddressProperties_PropertyChanged;
        }

        private Boolean GetIsValid()
        {
            // All six conditions must hold; with no project loaded the result is false before any
            // validator runs, through short-circuit evaluation.
            return _projectManager.IsProjectLoaded && _validator.IsValidName(DriveName)
                   && _validator.IsValidClassifier(FirmwareVersionClassifier)
                   && CommsAddressProperties.IsValid
                   && _validator.IsValidMode(Mode)
                   && _validator.IsValidRegion(Region);
        }

        private IEnumerable<IClassifier> GetVersions()
        {
            // Keeps supported devices equal to the selected drive type apart from version, newest
            // first; for example versions 3, 1, 2 come back as 3, 2, 1. The query is lazy and runs
            // again on each enumeration.
            return _deviceManager.SupportedDevices
                .Where(drive => drive.EqualsIgnoreVersion(DriveTypeClassifier))
                .OrderByDescending(drive => drive.Version.Value);
        }

        private void RaiseClassifierChanged(string propertyName, IClassifier newClassifier)
        {
            ClassifierChanged?.Invoke(this, new ClassifierChangedEventArgs(propertyName, newClassifier));
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Only DriveName, Classifier, Mode and Region produce messages; any other column returns
        /// null. Every call, whatever the column, also recomputes IsValid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result;
                switch (columnName)
                {
                    case "DriveName":
                        result = _validator.GetErrorForName(DriveName);
                        break;
                    case "Classifier":
                        // The "Classifier" column is checked against the versioned
                        // FirmwareVersionClassifier selection.
                        result = _validator.GetErrorForClassifier(FirmwareVersionClassifier);
                        break;
                    case "Mode":
                        result = _validator.GetErrorForMode(Mode);
                        break;
                    case "Region":
                        result = _validator.GetErrorForRegion(Region);
                        break;
                    default:
                        result = null;
                        break;
                }
                IsValid = GetIsValid();
                return result;
            }
        }

        #endregion

        #region IPartImportsSatisfiedNotification Members

        /// <summary>
        /// MEF calls this once imports are filled, the earliest point at which ResetToDefaults can
        /// use the project and device services.
        /// </summary>
        public void OnImportsSatisfied()
        {
            ResetToDefaults();
        }

        #endregion

        #region Event Handling

        private void OnCommsAddressProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the address view model's IsValid change triggers a recompute; other address
            // edits wait until the UI queries the indexer.
            if (e.PropertyName == "IsValid")
            {
                IsValid = GetIsValid();
            }
        }

        #endregion
    }
}
