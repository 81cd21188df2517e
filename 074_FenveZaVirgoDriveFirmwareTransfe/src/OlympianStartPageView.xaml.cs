/*
 * Implements a WPF page that is its own binding source: the user picks a target (drive or option
 * slot) and firmware image files, and the page decides whether the transfer may proceed. Choosing
 * a target through SlotSelection sets the expected module and power types and shows or hides the
 * power-file controls. It then loads a remembered or manually given path into FileName and
 * PowerFileName. Those setters classify each file from its header through CommonFileTasks and
 * write the result into text blocks. When both "invalid" text blocks hold a single space,
 * FirmwareAndHardwareCompatible checks versions against the connected Device and sets
 * _hardwareFirmwareMismatch. NextOk combines that flag with the module types, the updatable flags
 * and the hardware enable value. All notifications, including SlotSelectionChanged, go through one
 * weak event manager.
 */
#region Namespaces

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Weak;
using System.IO;
using FenveZa.Virgo.Drive.FirmwareTransfer.Common;
using FenveZa.Virgo.Drive.FirmwareTransfer.Events;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using FenveZa.Core.OEM;
using FenveZa.Menus;
using FenveZa.Properties;
using FenveZa.Parameters.Values;

#endregion

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
	using System.Runtime.CompilerServices;
	using FenveZa.Devices;
	using FenveZa.Utils;
	using FenveZa.Parameters;
	using FenveZa.Slots;
	using NLog;

	public partial class OlympianStartPageView : UserControl, INotifyPropertyChanged
    {
        #region Variable declarations
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backs both public events (PropertyChanged and SlotSelectionChanged). Handlers are stored
        /// by event name and raised through HandleEvent instead of plain delegate fields.
        /// </summary>
        private readonly FenveZa.Common.Weak.WeakEventManager WeakEventManager = new FenveZa.Common.Weak.WeakEventManager();
        private readonly Version _minimumEthernetFirmwareVersion = new Version("2.20.0.0");
        private readonly Version _minimumProfinetV2FirmwareVersion = new Version("2.20.0.0");
        /// <summary>
        /// Module type reported for option slot 1. It is written only through Slot1TypeID, whose
        /// setter also recomputes IsSlot1FirmwareUpdatable and Slot1Warning.
        /// </summary>
        private ProductCodes _slot1TypeID;
        /// <summary>
        /// Starts as a FirmwareVersion built from -1 and the User type until DriveFirmwareVersion
        /// is assigned. NextOk reads its Version string to see whether any firmware version is
        /// known.
        /// </summary>
        private FirmwareVersion _driveFirmwareVersion = new FirmwareVersion(-1, FirmwareVersion.FirmwareType.User);
        /// <summary>
        /// Display text for the selected drive file's version. FirmwareAndHardwareCompatible parses
        /// this same string into a SemanticVersion, so ShowFileDetails must set it before the check
        /// runs.
        /// </summary>
        private string _userFileFirmwareVersion = "None selected";
        /// <summary>
        /// Compared against fixed drive ID strings in the SlotSelection setter and in IsAlliance.
        /// The empty default matches none of them, so SelectedModuleType is left as it was.
        /// </summary>
        private string _driveID = "";
        private string _driveProgramWarning = "";
        /// <summary>
        /// Power-file counterpart of _userFileFirmwareVersion. The drive compatibility rules parse
        /// it into a SemanticVersion.
        /// </summary>
        private string _powerFileFirmwareVersion = "None selected";
        private string _slot1Type = "";
        private string _slot1Warning = ""; 
        private bool _slot1Enabled=true;
        private string _slot1Version = "";
        private int _ConnectedOptionSlotNumber;

        /// <summary>
        /// Fixed list of option slot numbers offered for selection, exposed through SlotListString.
        /// </summary>
        private readonly ObservableCollection<string> _slotListString = new ObservableCollection<string>() { "1", "2", "3" };

        private string _fileName = "";
        private string _powerFileName = "";
        /// <summary>
        /// Text form of the chosen slot, kept apart from _slotSelection. Setting it raises
        /// SlotSelectionChanged whenever it parses as an integer.
        /// </summary>
        private string _selectedSlotString;
        /// <summary>
        /// Enum form of the chosen target. It drives the expected module type, which remembered
        /// path is loaded and which compatibility rules apply.
        /// </summary>
        private SlotNumbers _slotSelection;

        /// <summary>
        /// Local Parameter object whose Value backs HardwareEnableValue. NextOk only returns true
        /// while that value reads as false through AsBool.
        /// </summary>
        private readonly Parameter _hardwareEnable = new Parameter(6, 29);
        /// <summary>
        /// Chooses the expected power module when the drive target is selected: PowerAD when true,
        /// PowerLF when false.
        /// </summary>
        public bool FrameSizeLarge { get; set; }
        /// <summary>
        /// Starts true, so NextOk stays false until FirmwareAndHardwareCompatible has run and
        /// passed every rule for the current files.
        /// </summary>
        private bool _hardwareFirmwareMismatch = true;
        private string _driveWarning = "";
        /// <summary>
        /// Remembers the last used paths: per slot for the main file and one path for the power
        /// file. While it is null, the SetLastUsed methods load empty file names.
        /// </summary>
        private FilePathManager _filePathManager;
        private bool _isDriveFirmwareUpdatable ;
        private bool _isSlot1FirmwareUpdatable ;
        /// <summary>
        /// Compared against OEMInfo.InternalAppName to pick alternative display strings for
        /// standard drive and AD power images.
        /// </summary>
        const string VelviTorVariantName="VelviTor";
        /// <summary>
        /// Name of the device parameter holding the control firmware version.
        /// FirmwareAndHardwareCompatible reads it as a double and truncates it to an int.
        /// </summary>
        const string UserSoftwareVersionParameter = "SoftwareVersion";
        const string PowerSoftwareVersionParameter = "PowerSoftwareVersion";
        const int OptionHardwareVersionParNumber = 3; // Same for all option modules

        //Manual Override flags
        private bool _manualControlFirmware;
		private bool _manualPowerFirmware;
        #endregion

        #region Constructors and Destructors

        public OlympianStartPageView()
		{
			// Must run first, because the rest of the class writes directly to named controls such
			// as txtFirmwareMismatch and labPowerBoard.
			InitializeComponent();
			// The control binds to its own properties, and PropertyChanged notifications from
			// RaisePropertyChanged update those bindings.
			DataContext = this;
            // Writes the field directly rather than the property, so the setter's control updates
            // and file reloading do not run during construction.
            _slotSelection = SlotNumbers.None;
            // Goes through the property so the NextOk notification is raised along with the value.
            HardwareEnableValue = (PValue)0m;
            // Assigning "0" raises SlotSelectionChanged with slot number 0 to any subscribers
            // already attached.
            if (_slotListString.Count > 0) { SelectedSlotString = "0"; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Header key of the main file. ShowFileDetails sets it and may rewrite it for Ethernet
		/// images. The compatibility check reads it to reject the Powerlink and VARAN FPGA image
		/// keys.
		/// </summary>
		public FileHeaderKey FileType { get; set; }
		public FileHeaderKey PowerFileType { get; set; }

        /// <summary>
        /// Must be set before a file name is validated: ShowFileDetails and
        /// FirmwareAndHardwareCompatible read Device.Classifier and its parameters without a null
        /// check.
        /// </summary>
        public IDevice Device { get; set; }

        private bool _backupRestoreParameters = true;
        /// <summary>
        /// Defaults to true. This class only stores the value and raises a notification for it.
        /// </summary>
        public bool BackupRestoreParameters
        {
            get { return _backupRestoreParameters; }
            set 
            { 
                _backupRestoreParameters = value; 
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Main firmware path. Every assignment, including assigning the current value again,
        /// reclassifies the file and re-runs the compatibility check.
        /// </summary>
        public string FileName
		{
			get 
            { return _fileName; }
			set
			{
				_fileName = value;
                // Validation is skipped while no target is selected or the value is null. An empty
                // string is not null, so it is still classified.
                if (value != null && SlotSelection != SlotNumbers.None)
                {
					ShowFileDetails();
                    // Both invalid text blocks hold a single space only when both files matched
                    // their expected module types. Only then is the full version check run.
                    if(txtFileInvalid.Text == " " && txtPowerFileInvalid.Text == " ")
                        FirmwareAndHardwareCompatible();
                    else
                        txtFirmwareMismatch.Text = " ";
                }
                // NextOk is re-raised because classification changes FileModuleType and the
                // mismatch flag, which NextOk reads.
                RaisePropertyChanged();
                RaisePropertyChanged("NextOk");
            }
		}

        /// <summary>
        /// Runs a chain of rules against the current files, Device and SlotSelection. It sets
        /// _hardwareFirmwareMismatch and txtFirmwareMismatch and returns at the first failing rule.
        /// A drive target passes only through the SP branch, which ends in an explicit return. For
        /// option targets, reaching the end without a rule firing leaves the flag false.
        /// </summary>
        private void FirmwareAndHardwareCompatible()
        {
            // Starts out as compatible. Every failing rule below sets the flag back to true
            // together with a message.
            _hardwareFirmwareMismatch = false;
            txtFirmwareMismatch.Text = " ";

            // Drive rules apply only to an SP control board when both the selected and the file
            // module types are drive types (base, standard or premium), and only for slot value 0.
            if (Products.IsOneOf(Device.Classifier, (int)ControlBoardType.SP))
            {
                if (SelectedModuleType == ProductCodes.DriveBase || SelectedModuleType == ProductCodes.DrivePrem || SelectedModuleType == ProductCodes.DriveStd)
                {
                    if (FileModuleType == ProductCodes.DriveBase || FileModuleType == ProductCodes.DriveStd || FileModuleType == ProductCodes.DrivePrem)
                    {
                        if (SlotSelection == 0)
                        {
                            //These major versions indicating that the user control project differed between variants
                            byte minorFirmwareMatchingVersion = Products.IsOneOf(Device.Classifier, (int)ControlBoardType.KipsIP) ? (byte)2 : (byte)1;
                            var minDriveFirmware = new SemanticVersion(minorFirmwareMatchingVersion, 10, 0, 0);
                            var minPowerFirmware = new SemanticVersion(minorFirmwareMatchingVersion, 11, 0, 0);

                            var nullVersion = new SemanticVersion(0, 0, 0, 0);

                            // Versions currently on the device, read from its parameters. They are
                            // compared with the file versions and may be replaced by them further
                            // down.
                            var projectDriveVersion = new SemanticVersion((int)(double)Device.Parameter(UserSoftwareVersionParameter).GetValue());
                            var driveVersionIsEarlierThanMatching = projectDriveVersion < minDriveFirmware;
                            //Parameter values are in format where each digit is software revision, i.e. 150.1.0 is '1500100'. SemanticVersion can only handled these formatted ints.
                            var projectPowerVersion = new SemanticVersion((int)(double)Device.Parameter(PowerSoftwareVersionParameter).GetValue()); 
                            var powerVersionIsEarlierThanMatching = projectPowerVersion < minPowerFirmware;
                            
                            // Parsed from the text ShowFileDetails stored. A result equal to the
                            // all-zero version skips the first rule and later fails as
                            // DriveFwInvalid.
                            var fileDriveVersion = new SemanticVersion(UserFileFirmwareVersion);
                            if (fileDriveVersion != nullVersion)
                            {
                                if (driveVersionIsEarlierThanMatching)
                                {
                                    //If drive firmware (in NVM) is an earlier issue, then an error message is given if the file is any version after the issue version.
                                    if (fileDriveVersion >= minDriveFirmware)
                                    {
                                        txtFirmwareMismatch.Text = string.Format(SR.UserVersionOrEarlier, minDriveFirmware);
                                        _hardwareFirmwareMismatch = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    //If drive firmware (in NVM) is same as, or later than, the issue version, 
                                    //then an error message is given if a file version is earlier than the issue version.
                                    if (fileDriveVersion < minDriveFirmware)
                                    {
                                        txtFirmwareMismatch.Text = string.Format(SR.UserVersionOrLater, minDriveFirmware);
                                        _hardwareFirmwareMismatch = true;
                                        return;
                                    }
                                }
                            }

                            var filePowerVersion = new SemanticVersion(PowerFileFirmwareVersion);
                            if (filePowerVersion != nullVersion)
                            {
                                if (powerVersionIsEarlierThanMatching)
                                {
                                    //If power firmware (in NVM) is an earlier issue, then an error message is given if the file is any version after the issue version.
                                    if (filePowerVersion >= minPowerFirmware)
                                    {
                                        txtFirmwareMismatch.Text = string.Format(SR.PowerVersionOrEarlier, minPowerFirmware);
                                        _hardwareFirmwareMismatch = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    //If power firmware (in NVM) is same as, or later than, the issue version, 
                                    //then an error message is given if a file version is earlier than the issue version.
                                    if (filePowerVersion < minPowerFirmware)
                                    {
                                        txtFirmwareMismatch.Text = string.Format(SR.PowerVersionOrLater, minPowerFirmware);
                                        _hardwareFirmwareMismatch = true;
                                        return;
                                    }
                                }
                            }

                            // A file whose version parses to all zeros cannot pass, even though
                            // the rules above were skipped for it.
                            if (fileDriveVersion == nullVersion)
                            {
                                txtFirmwareMismatch.Text = SR.DriveFwInvalid;
                                _hardwareFirmwareMismatch = true;
                                return;
                            }
                            if (filePowerVersion == nullVersion)
                            {
                                txtFirmwareMismatch.Text = SR.PowerFwInvalid;
                                _hardwareFirmwareMismatch = true;
                                return;
                            }
                            // Both conditions hold here, because zero versions returned above.
                            // From this point the band rules compare the two files with each
                            // other, not with the device.
                            if (fileDriveVersion != nullVersion) projectDriveVersion = fileDriveVersion;
                            if (filePowerVersion != nullVersion) projectPowerVersion = filePowerVersion;

                            var strictMinimumForCompatability = new SemanticVersion(minorFirmwareMatchingVersion, 6, 0, 0);
                            var laterMinimumForCompatability = new SemanticVersion(minorFirmwareMatchingVersion, 6, 2, 0);
                            var nonIssueCompatableMinimum = new SemanticVersion(minorFirmwareMatchingVersion, 10, 0, 0);
                            var nonIssueCompatableUpperBoundIExlusiveMaximum = new SemanticVersion(minorFirmwareMatchingVersion, 11, 0, 0);

                            if (projectDriveVersion <= laterMinimumForCompatability)
                            {
                                //checking that version of drive and power firmware have a matching major, minor version match.
                                if (projectDriveVersion.Major != projectPowerVersion.Major | projectDriveVersion.Minor != projectPowerVersion.Minor)
                                {
                                    txtFirmwareMismatch.Text = SR.DrivePowerMismatchMajorMinor;
                                    _hardwareFirmwareMismatch = true;
                                    return;                                    
                                }
                            }
                            else if (projectDriveVersion > laterMinimumForCompatability &&
                                projectDriveVersion < nonIssueCompatableMinimum)
                            {
                                //checking that version of drive and power firmware have a matching major version, allowing minor version mismatch
                                if (projectDriveVersion.Major != projectPowerVersion.Major)
                                {
                                    txtFirmwareMismatch.Text = SR.DrivePowerMismatchMajorMinor;
                                    _hardwareFirmwareMismatch = true;
                                    return;
                                }
                                else if (projectPowerVersion <= strictMinimumForCompatability)
                                {
                                    txtFirmwareMismatch.Text = string.Format(SR.PowerFirmwareNotCompatibleLaterThan, strictMinimumForCompatability);
                                    _hardwareFirmwareMismatch = true;
                                    return;                                    
                                }
                            }
                            else
                            {
                                //checking that version of drive and power firmware have a matching major version.
                                if (projectDriveVersion.Major != projectPowerVersion.Major)
                                {
                                    txtFirmwareMismatch.Text = SR.DrivePowerMismatchMajor;
                                    _hardwareFirmwareMismatch = true;
                                    return;
                                }
                                else if (powerVersionIsEarlierThanMatching)
                                { 
                                    if (projectPowerVersion < nonIssueCompatableMinimum || projectPowerVersion >= nonIssueCompatableUpperBoundIExlusiveMaximum)
                                    {
                                        txtFirmwareMismatch.Text = string.Format(SR.PowerFirmwareNotCompatibleLaterEqAndEarlierThan, nonIssueCompatableMinimum, nonIssueCompatableUpperBoundIExlusiveMaximum);
                                        _hardwareFirmwareMismatch = true;
                                        return;
                                    }
                                }
                                else if (projectPowerVersion < nonIssueCompatableUpperBoundIExlusiveMaximum)
                                {
                                    txtFirmwareMismatch.Text = string.Format(SR.PowerFirmwareNotCompatibleLaterEqThan, nonIssueCompatableUpperBoundIExlusiveMaximum);
                                    _hardwareFirmwareMismatch = true;
                                    return;                                    
                                }
                            }
                            // A drive target that passed every rule leaves the mismatch flag false
                            // and skips the option-module rules below.
                            return;
                        }
                    }
                }
            }
            
            // Slot value 0 gets here only when the board is not SP or either module type is not a
            // drive type. That case is always refused.
            if (SlotSelection == 0)
            {
                Logger.Info(
                    "Drive ("+Device.Classifier?.ToString() +") not recognised, or file module type (" + FileModuleType.ToString() + ") not a drive");
                _hardwareFirmwareMismatch = true;
                txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                return;
            }

                // SI_Ethernet: the current slot firmware and the file must both be either below
                // major 2 or at least major 2. Then the option hardware version decides which file
                // versions are allowed.
                if (SelectedModuleType == ProductCodes.SI_Ethernet && FileModuleType == ProductCodes.SI_Ethernet)
				{
                    // Parsed from Slot1Version whichever option slot is selected, so that property
                    // must already hold the module's installed version.
                    var currentVersion = new SemanticVersion(Slot1Version); //Existing FW
                    var fileVersion = CommonFileTasks.GetFileFirmwareVersion(FileName);
                    // OptionSetupMenuNumber returns 0 when no setup menu matches the selected
                    // slot. The parameter is then looked up in menu 0.
                    int setupMenu = OptionSetupMenuNumber(Device);
                    var hardwareVersion = Device.Parameter(setupMenu, OptionHardwareVersionParNumber)?.GetValue();

                    //In this state it is not possible to change between v1 and v2
                    if ((currentVersion.Major == 1 && fileVersion.Major > 1) || (currentVersion.Major >= 2 && fileVersion.Major < 2))
                    {
                        _hardwareFirmwareMismatch = true;
                        txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                        return;
                    }

                    // File version thresholds: 2.20 marks a V2 image, and 2.21 is the minimum for
                    // option hardware 5.0 and later.
                    bool isV2File = fileVersion >=
                                    new Common.SemanticVersion("V02.20.00.00");
                    bool fileMandatesOptionHardware2_1 = fileVersion >=
                                    new Common.SemanticVersion("V02.21.00.00");

                    if (hardwareVersion != null)
                    {
                        // Hardware below 2.0 refuses V2 files. For example, hardware 1.5 with a
                        // 2.20 file fails.
                        if (hardwareVersion.Value.AsDecimal < 2.0m && isV2File)
                        {
                            _hardwareFirmwareMismatch = true;
                            txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                            return;
                        }

                        if (hardwareVersion.Value.AsDecimal >= 2.0m)
                        {
                            // Hardware from 2.0 up to below 5.0 needs a V2 file. For example,
                            // hardware 3.0 with a 2.10 file fails.
                            if (hardwareVersion.Value.AsDecimal < 5.0m && !isV2File)
                            {
                                _hardwareFirmwareMismatch = true;
                                txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                                return;
                            }
                        }

                        //Hardware firmware mistmatch
                        if (hardwareVersion.Value.AsDecimal >= 5.0m && !fileMandatesOptionHardware2_1)
                        {
                            // Hardware 5.0 or later needs at least 2.21. For example, a 2.20 file
                            // fails here even though it is a V2 image.
                            _hardwareFirmwareMismatch = true;
                            txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                            return;
                        }
                    }
                    else
                    {
                        // A hardware version that cannot be read is treated as incompatible.
                        _hardwareFirmwareMismatch = true;
                        txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                        return;
                    }
                }
				else if (SelectedModuleType == ProductCodes.SI_Powerlink && FileType == FileHeaderKey.POWERLINK_FPGA_IMAGE)
				{
					// Decided by the file's header key rather than FileModuleType: an FPGA image
					// for the selected Powerlink module is refused with the FPGAFirmware message.
					_hardwareFirmwareMismatch = true;
					txtFirmwareMismatch.Text = SR.FPGAFirmware;
					return;
				}
				else if (SelectedModuleType == ProductCodes.SI_VARAN && FileType == FileHeaderKey.VARAN_FPGA_IMAGE)
				{
					_hardwareFirmwareMismatch = true;
					txtFirmwareMismatch.Text = SR.FPGAFirmware;
					return;
				}
                else if (SelectedModuleType == ProductCodes.SI_PROFINETV2
                     && FileModuleType == ProductCodes.SI_PROFINETV2)
                {
                    // PROFINETV2 applies the same hardware-version rules as SI_Ethernet, but does
                    // not compare the file with the installed version.
                    var fileVersion = CommonFileTasks.GetFileFirmwareVersion(FileName);
                    int setupMenu = OptionSetupMenuNumber(Device);
                    var hardwareVersion = Device.Parameter(setupMenu, OptionHardwareVersionParNumber)?.GetValue();

                    bool isV2File = fileVersion >=
                                    new Common.SemanticVersion("V02.20.00.00");
                    bool fileMandatesOptionHardware2_1 = fileVersion >= 
                                    new Common.SemanticVersion("V02.21.00.00");

                    if (hardwareVersion != null)
                    {
                        if (hardwareVersion.Value.AsDecimal < 2.0m && isV2File)
                        {
                            _hardwareFirmwareMismatch = true;
                            txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                            return;
                        }

                        if (hardwareVersion.Value.AsDecimal >= 2.0m)
                        {
                            if (hardwareVersion.Value.AsDecimal < 5.0m && !isV2File)
                            {
                                _hardwareFirmwareMismatch = true;
                                txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                                return;
                            }
                        }

                        //Hardware firmware mistmatch
                        if (hardwareVersion.Value.AsDecimal >= 5.0m && !fileMandatesOptionHardware2_1)
                        {
                            _hardwareFirmwareMismatch = true;
                            txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                            return;
                        }
                    }
                    else
                    {
                        _hardwareFirmwareMismatch = true;
                        txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                        return;
                    }
                    
                }
                else if (SelectedModuleType == ProductCodes.SI_CANopen
                     && FileModuleType == ProductCodes.SI_CANopen)
                {
                    // CANopen checks only that the update does not cross between major 1 and major
                    // 2 or later.
                    var currentVersion = new SemanticVersion(Slot1Version); //Existing FW
                    var fileVersion = CommonFileTasks.GetFileFirmwareVersion(FileName);

                    //In this state it is not possible to change between v1 and v2
                    if ((currentVersion.Major == 1 && fileVersion.Major > 1) || (currentVersion.Major >= 2 && fileVersion.Major < 2))
                    {
                        _hardwareFirmwareMismatch = true;
                        txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                        return;
                    }
                }
                else if (SelectedModuleType == ProductCodes.SI_BACnetIP
                     && FileModuleType == ProductCodes.SI_BACnetIP)
                {
                    // BACnetIP only requires that the option hardware version parameter can be
                    // read.
                    var fileVersion = CommonFileTasks.GetFileFirmwareVersion(FileName);
                    int setupMenu = OptionSetupMenuNumber(Device);
                    var hardwareVersion = Device.Parameter(setupMenu, OptionHardwareVersionParNumber)?.GetValue();
                    if(hardwareVersion == null)
                    {
                        _hardwareFirmwareMismatch = true;
                        txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                        return;
                    }
                }
                else if (SelectedModuleType != FileModuleType)
                {
                    // Any other pairing passes when the types are equal. Only a differing file
                    // module type is logged and flagged.
                    Logger.Info(
                    "Drive/Module incompatible with firmware file (" + FileModuleType.ToString() + ")");
                    _hardwareFirmwareMismatch = true;
                    txtFirmwareMismatch.Text = SR.FirmwareIncompatibleWithHardware;
                }
        }

        /// <summary>
        /// Power firmware path, with the same validation sequence as FileName. ShowFileDetails
        /// assigns an empty string here for option images, which re-enters this setter in the
        /// middle of the main file's classification.
        /// </summary>
        public string PowerFileName
        {
            get
            { return _powerFileName; }
            set
            {
                _powerFileName = value;
                // Skips classification while no target is selected or the value is null.
                if (value != null && SlotSelection != SlotNumbers.None)
                {
                    ShowPowerFileDetails();
                    // The main file's invalid text is checked as well, so a bad main file
                    // suppresses the check here too.
                    if (txtPowerFileInvalid.Text == " " && txtFileInvalid.Text == " ")
                        FirmwareAndHardwareCompatible();
                    else
                        txtFirmwareMismatch.Text = " ";
                }
                RaisePropertyChanged();
                RaisePropertyChanged("NextOk");
            }
        }

        /// <summary>
        /// Returns the same collection instance every time. Bindings see changes to its contents
        /// through ObservableCollection notifications.
        /// </summary>
        public ObservableCollection<string> SlotListString
        {
            get
            {
                return _slotListString;
            }
        }

        /// <summary>
        /// Raised from the SelectedSlotString setter, not from SlotSelection. Setting SlotSelection
        /// to Slot1 raises it indirectly by assigning "1".
        /// </summary>
        public event EventHandler SlotSelectionChanged
        {
            add { WeakEventManager.AddEventHandler(value, nameof(SlotSelectionChanged)); }
            remove { WeakEventManager.RemoveEventHandler(value, nameof(SlotSelectionChanged)); }
        }

        /// <summary>
        /// Target selection. Each change updates the expected module types and the power controls,
        /// then reloads or revalidates both file names so the messages match the new target.
        /// </summary>
        public SlotNumbers SlotSelection
        {
            get { return _slotSelection; }
            set
            {
                // Assigning the current value does nothing, so files are not reloaded and
                // notifications are not raised.
                if (_slotSelection != value)
                {
                    _slotSelection = value;
                    switch (_slotSelection)
                    {
                        // No target: the power-file controls are hidden. The module types keep
                        // their previous values.
                        case SlotNumbers.None:
                            labPowerBoard.Visibility = Visibility.Hidden;
                            txtPowerFile.Visibility = Visibility.Hidden;
                            btnBrowse.Visibility = Visibility.Hidden;
                            txtPowerFileInvalid.Visibility = Visibility.Hidden;
                            txtPowerFileDetails.Visibility = Visibility.Hidden;
                            break;
                        // Maps the drive ID to base, standard or premium. An ID matching none of
                        // the lists leaves SelectedModuleType unchanged, so ShowFileDetails
                        // compares files against the earlier type.
                        case SlotNumbers.Drive:
                            if (_driveID == "M100" || _driveID == "M101")
                                SelectedModuleType = ProductCodes.DriveBase;
                            if (_driveID == "M200" || _driveID == "M201" || _driveID == "M300" || _driveID == "G2" || _driveID == "G3" || _driveID == "C200" || _driveID == "C300")
                                SelectedModuleType = ProductCodes.DriveStd;
                            if (_driveID == "M400" || _driveID == "I300" || _driveID == "I302")
                                SelectedModuleType = ProductCodes.DrivePrem;
                            txtPowerFileDetails.Text = SR.PowerRequired;
                            // Sets the power module the chosen power file must match.
                            // ShowPowerFileDetails compares FilePowerModuleType against it.
                            SelectedPowerModuleType = ((FrameSizeLarge) ? ProductCodes.PowerAD : ProductCodes.PowerLF);
                            labPowerBoard.Visibility = Visibility.Visible;
                            txtPowerFile.Visibility = Visibility.Visible;
                            btnBrowse.Visibility = Visibility.Visible;
                            txtPowerFileInvalid.Visibility = Visibility.Visible;
                            txtPowerFileDetails.Visibility = Visibility.Visible;
                            break;
                        // Comms only sets the expected module type. Power-control visibility and
                        // texts stay as the previous target left them.
                        case SlotNumbers.Comms:
                            SelectedModuleType = ProductCodes.SI_FFEthernet;
                            break;
                        case SlotNumbers.Slot1:
                            // Slot1TypeID must already be set, or the expected type is its default
                            // value.
                            SelectedModuleType = Slot1TypeID;
                            // Raises SlotSelectionChanged with slot number 1 through the
                            // SelectedSlotString setter.
                            SelectedSlotString = "1";
                            txtFirmwareMismatch.Text = " ";
                            txtPowerFileDetails.Text = SR.NotRequired;
                            txtPowerFileInvalid.Text = " ";
                            // No power file applies to an option module, so the expected power
                            // type is cleared and NextOk does not require a power match.
                            SelectedPowerModuleType = ProductCodes.UnknownProduct;
                            labPowerBoard.Visibility = Visibility.Hidden;
                            txtPowerFile.Visibility = Visibility.Hidden;
                            btnBrowse.Visibility = Visibility.Hidden;
                            txtPowerFileInvalid.Visibility = Visibility.Hidden;
                            txtPowerFileDetails.Visibility = Visibility.Hidden;
                            break;
                    }
                    // Without a manual path, the remembered path for the new target is loaded.
                    // With one, the same name is assigned again only to re-run classification
                    // against the new expected type. The main file is handled before the power
                    // file.
                    if (!_manualControlFirmware) { SetLastUsedFileName(); } else { FileName = FileName; }
                    if (!_manualPowerFirmware) { SetLastUsedPowerFileName(); } else { PowerFileName = PowerFileName; }
                    RaisePropertyChanged();                    
                    RaisePropertyChanged("NextOk");
                    // DriveHasOptionModule depends on SlotSelection, so its binding must be
                    // refreshed here.
                    RaisePropertyChanged("DriveHasOptionModule");
                }
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification. The SlotSelection setter writes it, and
        /// ShowFileDetails, the compatibility check and NextOk read it.
        /// </summary>
        public ProductCodes SelectedModuleType { get; set; }

        public ProductCodes SelectedPowerModuleType { get; set; }

        /// <summary>
        /// Set by ShowFileDetails from the file header. NextOk is notified because NextOk compares
        /// this value with SelectedModuleType.
        /// </summary>
        public ProductCodes FileModuleType
        {
            get
            { return _fileModuleType; }
            set
            {
                _fileModuleType = value;
                RaisePropertyChanged();
                RaisePropertyChanged("NextOk");
            }
        }
        private ProductCodes _fileModuleType;
        private ProductCodes _filePowerModuleType;

        /// <summary>
        /// Set by ShowPowerFileDetails. It must equal SelectedPowerModuleType for a drive target to
        /// proceed.
        /// </summary>
        public ProductCodes FilePowerModuleType
        {
            get
            { return _filePowerModuleType; }
            set
            {
                _filePowerModuleType = value;
                RaisePropertyChanged();
                RaisePropertyChanged("NextOk");
            }
        }

        /// <summary>
        /// Example: slot string "0", drive updatable, selected and file types both DriveStd,
        /// expected and file power types both PowerLF, hardware enable false and no mismatch: the
        /// result is true. Any difference in these values gives false.
        /// </summary>
        public bool NextOk
        {
            get
            {
                // These checks use the text slot selection rather than SlotSelection. For "2" or
                // "3" neither updatable flag is consulted.
                if (!IsDriveFirmwareUpdatable && SelectedSlotString == "0")
                    return false;

                if (!IsSlot1FirmwareUpdatable && SelectedSlotString == "1")
                    return false;

                // Refuses when no firmware version is known for either the drive or slot 1.
                if (DriveFirmwareVersion.Version == "" && Slot1Version == "")
                    return false;

                var SelectedPowerRequired =
                    (SelectedModuleType == ProductCodes.DriveBase || SelectedModuleType == ProductCodes.DriveStd ||
                     SelectedModuleType == ProductCodes.DrivePrem);
                var SelectedPowerNotRequired =
                    !(SelectedModuleType == ProductCodes.DriveBase || SelectedModuleType == ProductCodes.DriveStd ||
                      SelectedModuleType == ProductCodes.DrivePrem);

                // A hardware enable value that reads as true always blocks the transfer.
                if (HardwareEnableValue.AsBool == false)
                {
                    // Drive targets need matching main and power module types. Other targets need
                    // only the main types to match. The result is then whatever the last
                    // compatibility check decided.
                    if (SelectedModuleType == FileModuleType &&
                        ((SelectedPowerRequired && SelectedPowerModuleType == FilePowerModuleType) || SelectedPowerNotRequired))
                        return !_hardwareFirmwareMismatch;
                    
                    return false;
                }

                return false;
            }
        }

        public bool BackOk
        {
            // Always false.
            get { return false; }
        }

        public string SelectedSlotString
        {
            get { return _selectedSlotString; }
            // Stores the text unconditionally. Only text that parses as an integer raises
            // SlotSelectionChanged, carrying that number.
            set
            {
                _selectedSlotString = value;
                int slotNum;
                if (Int32.TryParse(_selectedSlotString, out slotNum))
                {
                    this.WeakEventManager.HandleEvent("SlotSelectionChanged", new object[] { this, new SlotSelectionChangedArgs(slotNum) });
                }
                RaisePropertyChanged();
            }
        }

        public string DriveID
        {
            get { return _driveID; }
            set
            {
                _driveID = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Empty while Device is null. Otherwise it reads the product name from the device
        /// classifier.
        /// </summary>
        public string DriveProductName
        {
            get
            {
                if (Device != null)
                {
                    return Device.Classifier.Product.Name;
                }

                return "";
            }
        }

        public bool IsAlliance
        {
            get
            {
                // True only for the I300 and I302 drive IDs, the same IDs that map to DrivePrem in
                // the SlotSelection setter.
                return (DriveID == "I300" || DriveID == "I302");
            }
        }

        public bool IsDriveFirmwareUpdatable
        {
            get { return _isDriveFirmwareUpdatable; }
            set
            {
                _isDriveFirmwareUpdatable = value;
                RaisePropertyChanged();
            }
        }
        public bool IsSlot1FirmwareUpdatable
        {
            get { return _isSlot1FirmwareUpdatable; }
            set
            {
                _isSlot1FirmwareUpdatable = value;
                RaisePropertyChanged();
            }

        }

        public string DriveWarning
        {
            get { return _driveWarning; }
            set
            {
                _driveWarning = value;
                RaisePropertyChanged();
            }
        }

        public ControlBoardType ControlBoardType
        {
            // Always Unidentified. The compatibility check reads the board type from
            // Device.Classifier, not from this property.
            get { return ControlBoardType.Unidentified; }
        }

        public FirmwareVersion DriveFirmwareVersion
        {
            get
            { return _driveFirmwareVersion; }
            set
            {
                _driveFirmwareVersion = value;
                RaisePropertyChanged();
            }
        }

        public string DriveProgramWarning
        {
            get
            { return _driveProgramWarning; }
            set
            {
                _driveProgramWarning = value;
                RaisePropertyChanged();
            }
        }

        public string UserFileFirmwareVersion
        {
            get
            { return _userFileFirmwareVersion; }
            set
            {
                _userFileFirmwareVersion = value;
                RaisePropertyChanged();
            }
        }

        public string PowerFileFirmwareVersion
        {
            get
            { return _powerFileFirmwareVersion; }
            set
            {
                _powerFileFirmwareVersion = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Installed option firmware version as text. It is parsed in the Slot1TypeID setter and in
        /// the SI_Ethernet and CANopen compatibility rules, so it must be set before them.
        /// </summary>
        public string Slot1Version
        {
            get
            { return _slot1Version; }
            set
            {
                _slot1Version = value;
                RaisePropertyChanged();
            }
        }

        public string Slot1Type
        {
            get
            { return _slot1Type; }
            set
            {
                _slot1Type = value;
                RaisePropertyChanged();
            }
        }

        public string Slot1Warning
        {
            get
            { return _slot1Warning; }
            set
            {
                _slot1Warning = value;
                RaisePropertyChanged();
            }
        }

        public bool Slot1Enabled
        {
            get
            { return _slot1Enabled; }
            set
            {
                _slot1Enabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Read by the Slot1TypeID setter, so it must be assigned before Slot1TypeID for the
        /// slot-1-only rules to apply.
        /// </summary>
        public int ConnectedOptionSlotNumber
        {
            get { return _ConnectedOptionSlotNumber; }
            set
            {
                _ConnectedOptionSlotNumber = value;
                RaisePropertyChanged();
            }

        }
        /// <summary>
        /// Each assignment first resets the slot to updatable with no warning, then applies the
        /// rules in order. A later matching rule overwrites an earlier warning.
        /// </summary>
        public ProductCodes Slot1TypeID
        {
            get
            { return _slot1TypeID; }
            set
            {
                _slot1TypeID = value;
                IsSlot1FirmwareUpdatable = true;
                Slot1Warning = "";

                // SI_Ethernet in connected slot 1 below 2.20 cannot be updated here. For example,
                // 2.10 is blocked, while 2.20 and 3.0 are allowed.
                if (ConnectedOptionSlotNumber == 1 && value == ProductCodes.SI_Ethernet)
                {
                    var slot1Versiona = new SemanticVersion(Slot1Version);
                    if ((slot1Versiona.Major < 2) || (slot1Versiona.Major == 2 && slot1Versiona.Minor < 20))
                    {
                        Slot1Warning = SR.UpdateViaSelfSIEthernet;
                        IsSlot1FirmwareUpdatable = false;
                    }
                }
                // SI_PROFINET in connected slot 1 is always blocked, whatever its version.
                if (ConnectedOptionSlotNumber == 1 && value == ProductCodes.SI_PROFINET)
                {
                    Slot1Warning = SR.UpdateViaSelfSIProfinet;
                    IsSlot1FirmwareUpdatable = false;
                }
                // PROFINETV2 uses the same 2.20 limit as SI_Ethernet but shows the Profinet
                // warning.
                if (ConnectedOptionSlotNumber == 1 && value == ProductCodes.SI_PROFINETV2)
                {
                    var slot1Version = new SemanticVersion(Slot1Version);
                    if ((slot1Version.Major < 2) || (slot1Version.Major == 2 && slot1Version.Minor < 20))
                    {
                        Slot1Warning = SR.UpdateViaSelfSIProfinet;
                        IsSlot1FirmwareUpdatable = false;
                    }
                }

                // An encoder module is blocked whichever slot it is connected to.
                if (value == ProductCodes.SI_Encoder)
                {
                    Slot1Warning = SR.SiEncoderWarning;
                    IsSlot1FirmwareUpdatable = false;
                }

                
                if (value == ProductCodes.SI_DeviceNet)
                {
                    // Reads the bootloader version from the device in slot 1. A missing slot,
                    // device or string property yields null, and the slot then stays updatable.
                    string bootLoaderVersionString = Device.Slot(1)?.Device?.Property("BootloaderVersion") is IStringProperty prop ? prop.Value : null;
                    if (!string.IsNullOrEmpty(bootLoaderVersionString))
                    {
                        var bootLoaderVersion = new SemanticVersion(bootLoaderVersionString);

                        // Bootloaders older than this fixed threshold block the update and show
                        // the bootloader warning.
                        if (bootLoaderVersion < new SemanticVersion(1010012))
                        {
                            Slot1Warning = SR.SI_DeviceNet_BootloaderCheck;
                            IsSlot1FirmwareUpdatable = false;
                        }
                    }
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Builds a new DelegateCommand on every read. Each one opens the main-file browser.
        /// </summary>
        public ICommand BrowseButtonCommand
        {
            get { return new DelegateCommand(DoUserBrowseAction); }
        }

        public ICommand PbBrowseButtonCommand
        {
            get { return new DelegateCommand(DoPowerBrowseAction); }
        }

        /// <summary>
        /// Stored in the _hardwareEnable parameter's Value. NextOk is notified because it gates on
        /// this value.
        /// </summary>
        public PValue HardwareEnableValue
        {
            get
            { return _hardwareEnable.Value; }
            set
            {
                _hardwareEnable.Value = value;
                RaisePropertyChanged();
                RaisePropertyChanged("NextOk");
            }
        }

        /// <summary>
        /// True only for slot value 0 when Device exists and at least one of its slots reports a
        /// device. A null Device gives false.
        /// </summary>
        public bool DriveHasOptionModule => SlotSelection == 0 && Device?.Slots.Any(s => s.Device != null) == true;

        public string OlyWithOptionWarning => SR.FWTransferOlyWithOptModuleWarning;

        /// <summary>
        /// Assigning a manager immediately loads the remembered paths for the current target,
        /// except where a manual path has been set.
        /// </summary>
        internal FilePathManager FilePathManager
        {
            get { return _filePathManager; }
            set {
                _filePathManager = value;
                if (!_manualControlFirmware)
                {
                    SetLastUsedFileName();
                } 
                if (!_manualPowerFirmware)
                {
                    SetLastUsedPowerFileName();
                }
            }
        }
        #endregion

        #region LocalFunctions

        /// <summary>
        /// Finds the number of the option setup menu whose slot number equals the selected slot. It
        /// returns 0 for slot values below 1 or when no menu matches, and logs a warning in that
        /// case. A non-drive device is only warned about; the search still runs.
        /// </summary>
        private int OptionSetupMenuNumber(IDevice drive)
        {
            // Assumes current menu is an option slot base menu. If this changes then either pass in mnu number as a param or change this function.
            if (drive.Type != DeviceType.Drive)
                Logger.Warn("OptionSetupMenuNumber: only applicable to Drive devices.");
                
            // Get the slot setup menu (so can then get the option part number)
            int optionslotNumber = (int)SlotSelection;
            // 0 is the "not found" result, which callers then pass on as a menu number.
            int optionSetupMenu = 0;
            if (optionslotNumber >= 1)
            {
                foreach (IMenu menu in drive.Menus)
                {
                    if (menu.Type == MenuSubType.OptionSetup && menu.SlotNumber == optionslotNumber)
                    {
                        optionSetupMenu = menu.Number;
                        break;
                    }
                }
            }

            if (optionSetupMenu == 0) Logger.Warn("OptionSetupMenuNumber: has not found the selected option setup menu!");
            return optionSetupMenu;                
        }

        /// <summary>
        /// Reads the main file's header key and sets FileType, FileModuleType, the version text and
        /// the detail and invalid texts. Drive images are marked invalid when their type differs
        /// from SelectedModuleType. Option images reset the power file, because none is needed.
        /// </summary>
        private void ShowFileDetails()
        {
            string version;
            string name = FileName;
            FileType = CommonFileTasks.GetFileInfo(FileName);
            switch (FileType)
            {
				case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_BASE:
					// For example, with DriveStd expected, a base-family image sets FileModuleType
					// to DriveBase. The invalid text then names the device, which blocks the
					// compatibility check in the FileName setter.
					version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    UserFileFirmwareVersion = version;
					txtFileDetails.Text = SR.OlympianBaseDriveFirmware + " " + version;
					FileModuleType = ProductCodes.DriveBase;
					txtFileInvalid.Text = (SelectedModuleType == FileModuleType) ? " " : 
                        String.Format(SR.InvalidFileForDrive, Device.Classifier.DeviceName);
					break;

				case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_PREMIUM:
					version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    UserFileFirmwareVersion = version;
					txtFileDetails.Text = SR.OlympianPremDriveFirmware + " " + version;
					FileModuleType = ProductCodes.DrivePrem;
					txtFileInvalid.Text = (SelectedModuleType == FileModuleType) ? " " :
                        String.Format(SR.InvalidFileForDrive, Device.Classifier.DeviceName);
					break;

				case FileHeaderKey.PRODUCT_ALLIANCE_PREMIUM:
					// Alliance premium images map to DrivePrem, the same type as the Olympian
					// premium family.
					version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    UserFileFirmwareVersion = version;
					txtFileDetails.Text = SR.AlliancePremDriveFirmware + " " + version;
					FileModuleType = ProductCodes.DrivePrem;
					txtFileInvalid.Text = (SelectedModuleType == FileModuleType) ? " " :
                        String.Format(SR.InvalidFileForDrive, Device.Classifier.DeviceName);
					break;

				case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_STANDARD:
					version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    UserFileFirmwareVersion = version;
                    // Only the display text depends on the app variant. The module type is
                    // DriveStd either way.
                    if (OEMInfo.InternalAppName == VelviTorVariantName)
                    {
                        txtFileDetails.Text = SR.KBGStdDriveFirmware + " " + version;
                    }
                    else
                    {
                        txtFileDetails.Text = SR.OlympianStdDriveFirmware + " " + version;
                    }
                    FileModuleType = ProductCodes.DriveStd;
					txtFileInvalid.Text = (SelectedModuleType == FileModuleType) ? " " :
                        String.Format(SR.InvalidFileForDrive, Device.Classifier.DeviceName);
					break;

                // The Ethernet header is shared by several modules, so FileType and FileModuleType
                // are chosen from the expected module type. Any other expectation falls back to
                // SI_Ethernet, which the final compatibility rule then rejects as a type mismatch.
                case FileHeaderKey.ETHERNET_FF_APPLICATION_IMAGE:
				case FileHeaderKey.ETHERNET_APPLICATION_IMAGE:
					version = CommonFileTasks.GetFirmwareVersion(FileName);
					txtFileDetails.Text = SR.EthernetApplicationImage + " " + version;
					txtFileInvalid.Text = " ";
                    if (SelectedModuleType == ProductCodes.SI_PROFINETV2)
                    {
                        FileType = FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE;
                        FileModuleType = ProductCodes.SI_PROFINETV2;
                    }
                    else if (SelectedModuleType == ProductCodes.SI_Ethernet)
                    {
                        // Example: a 2.20 or 3.0 file becomes the V2 Ethernet image type, and a
                        // 2.10 file stays the original Ethernet image type.
                        var SIEthernetV2 = CommonFileTasks.GetFileFirmwareVersion(FileName);
                        if (SIEthernetV2.Major > 2 || (SIEthernetV2.Major == 2 && SIEthernetV2.Minor >= 20))
                        {
                            FileType = FileHeaderKey.ETHERNET_V2_APPLICATION_IMAGE;
                            FileModuleType = ProductCodes.SI_Ethernet;
                        }
                        else
                        {
                            FileType = FileHeaderKey.ETHERNET_APPLICATION_IMAGE;
                            FileModuleType = ProductCodes.SI_Ethernet;
                        }   
                    }
                    else if (SelectedModuleType == ProductCodes.SI_BACnetIP)
                    {
                        FileType = FileHeaderKey.BACNETIP_APPLICATION_IMAGE;
                        FileModuleType = ProductCodes.SI_BACnetIP;
                    }
                    else
                    {
                        FileModuleType = ProductCodes.SI_Ethernet;
                    }
					txtPowerFileDetails.Text = " ";
					// Unlike the other option images, which write SR.NotRequired here, this sets
					// the single space the setters treat as valid. The PowerFileName assignment
					// below re-runs ShowPowerFileDetails, which rewrites the text again.
					txtPowerFileInvalid.Text = " ";
					// Re-enters the PowerFileName setter while this method is still running. That
					// setter may run the compatibility check before the FileName setter runs it
					// again.
					PowerFileName = "";
					PowerFileType = FileHeaderKey.NOT_REQUIRED;
					break;

                case FileHeaderKey.IOPLUS_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIIOPlusFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_IOPlus;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;
                
                case FileHeaderKey.IO_V2_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIIOV2FW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_IOV2;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.IO24PLUS_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIIO24PlusFirmware + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_IO24Plus;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;
                
                case FileHeaderKey.PROFIBUS_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIProfibusFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_PROFIBUS;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.DEVICENET_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIDeviceNetFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_DeviceNet;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.CANOPEN_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SICanOpenFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_CANopen;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.ETHERCAT_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIEtherCatFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_EtherCAT;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIProfiNetFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_PROFINETV2;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.INTERBUS_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIInterbusFW + " " + version;
                    txtFileInvalid.Text = " ";
                    // Picks the 500k module type only when the path contains "500k" or "500K".
                    // Every other Interbus file is treated as the 2M module.
                    if (FileName.Contains("500k") || FileName.Contains("500K"))
                    {
                        FileModuleType = ProductCodes.SI_Interbus500k;
                    }
                    else
                    {
                        FileModuleType = ProductCodes.SI_Interbus2M;
                    }
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.POWERLINK_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIPowerlinkFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_Powerlink;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.VARAN_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SIVARANFW + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_VARAN;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                case FileHeaderKey.BACNETIP_APPLICATION_IMAGE:
                    version = CommonFileTasks.GetFirmwareVersion(FileName);
                    txtFileDetails.Text = SR.SiBACnetIPFirmware + " " + version;
                    txtFileInvalid.Text = " ";
                    FileModuleType = ProductCodes.SI_BACnetIP;
                    txtPowerFileDetails.Text = " ";
                    txtPowerFileInvalid.Text = SR.NotRequired;
                    PowerFileName = "";
                    PowerFileType = FileHeaderKey.NOT_REQUIRED;
                    break;

                // Unknown headers leave the invalid text blank, so the compatibility check still
                // runs. NextOk then fails because FileModuleType is UnknownProduct.
                default:
                    UserFileFirmwareVersion = SR.UnknownFileType;
                    FileModuleType = ProductCodes.UnknownProduct;
                    txtFileDetails.Text = SR.UnknownFileType;
                    txtFileInvalid.Text = " ";
                    break;
            }
        }

        /// <summary>
        /// Power-file counterpart of ShowFileDetails. LF and AD images are valid only when they
        /// match SelectedPowerModuleType, and a NOT_REQUIRED key clears the power fields.
        /// </summary>
        private void ShowPowerFileDetails()
        {
            string version;
            string name = PowerFileName;
            // Stores the header key read from the power file path.
            PowerFileType = CommonFileTasks.GetFileInfo(name);
            switch (PowerFileType)
            {
                case FileHeaderKey.LF_POWER_IMAGE:
                    version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    PowerFileFirmwareVersion = version;

                    txtPowerFileDetails.Text = SR.OlympianLFPowerFirmware + " " + version;
                    FilePowerModuleType = ProductCodes.PowerLF;
                    // For example, a large frame expects PowerAD, so an LF image shows
                    // InvalidPowerFirmware and the main-file setter will not run the compatibility
                    // check.
                    txtPowerFileInvalid.Text = (SelectedPowerModuleType == FilePowerModuleType) ? " " :
                        SR.InvalidPowerFirmware;
                    break;

                case FileHeaderKey.AD_POWER_IMAGE:
                    version = CommonFileTasks.GetDriveFirmwareVersion(name);
                    PowerFileFirmwareVersion = version;
                    if (OEMInfo.InternalAppName == VelviTorVariantName)
                    {
                        txtPowerFileDetails.Text = SR.KBGPowerFirmware + " " + version;
                    }
                    else
                    {
                        txtPowerFileDetails.Text = SR.OlympianM400PowerFirmware + " " + version;
                    }
                   
                    FilePowerModuleType = ProductCodes.PowerAD;
                    txtPowerFileInvalid.Text = (SelectedPowerModuleType == FilePowerModuleType) ? " " :
                        SR.InvalidPowerFirmware;
                    break;
				
                // Unknown and not-required power files leave the invalid text blank. NextOk then
                // depends on FilePowerModuleType being UnknownProduct.
                case FileHeaderKey.NOT_REQUIRED:
                    PowerFileFirmwareVersion = SR.NotRequired;
                    FilePowerModuleType = ProductCodes.UnknownProduct;
                    txtPowerFileDetails.Text = SR.NotRequired;
                    txtPowerFileInvalid.Text = " ";
                    break;

                default:
                    PowerFileFirmwareVersion = SR.UnknownFileType;
                    FilePowerModuleType = ProductCodes.UnknownProduct;
                    txtPowerFileDetails.Text = SR.UnknownFileType;
                    txtPowerFileInvalid.Text = " ";
                    break;
            }
        }

        private void DoUserBrowseAction()
        {
           DoBrowseAction(false);
        }

        private void DoPowerBrowseAction()
        {
            DoBrowseAction(true);
        }

        /// <summary>
        /// Opens a file dialog that starts from the current path. A cancelled or empty choice
        /// changes nothing. The power path is saved once for all targets; the main path is saved
        /// per selected target.
        /// </summary>
        private void DoBrowseAction(bool isPowerFile)
        {
            var filter = "Firmware Files (*.img)|*.img|All Files (*.*)|*.*";
            var fileName = CommonFileTasks.GetUserSelectedFile(isPowerFile ? PowerFileName : FileName, filter);
            if (string.IsNullOrEmpty(fileName)) return;

            if (isPowerFile)
            {
                PowerFileName = fileName;
                if (_filePathManager != null) { _filePathManager.SavePowerFilePath(PowerFileName); }
                return;
            }
            // Assigning first runs validation. The manager then records the path for
            // SlotSelection.
            FileName = fileName;
            if (_filePathManager != null) { _filePathManager.SaveMainFilePath(SlotSelection, FileName); }

        }

        /// <summary>
        /// Loads the remembered main path for the current target. A missing manager or file gives
        /// an empty string, which still passes through the FileName setter's validation.
        /// </summary>
        private void SetLastUsedFileName()
        {
            var path = (_filePathManager != null) ? _filePathManager.GetMainFilePath(SlotSelection) : string.Empty;
            FileName = File.Exists(path) ? path : string.Empty;
        }

        /// <summary>
        /// Power-file counterpart of SetLastUsedFileName, using the single stored power path.
        /// </summary>
        private void SetLastUsedPowerFileName()
        {
            var path = (_filePathManager != null) ? _filePathManager.GetPowerFilePath() : string.Empty;
            PowerFileName = File.Exists(path) ? path : string.Empty;
        }

        /// <summary>
        /// An empty or null path clears that manual flag without changing the current file name. A
        /// non-empty path is assigned and validated immediately.
        /// </summary>
        public void SetManualPath(string controlFirmwarePath, string powerFirmwarePath)
        {
            _manualControlFirmware = !string.IsNullOrEmpty(controlFirmwarePath);
            _manualPowerFirmware = !string.IsNullOrEmpty(powerFirmwarePath);
            if (_manualControlFirmware) FileName = controlFirmwarePath;
            if (_manualPowerFirmware) PowerFileName = powerFirmwarePath;
        }

        /// <summary>
        /// The caller's member name becomes the property name when none is given. Notifications are
        /// dispatched through the weak manager with this control as the sender.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent(nameof(PropertyChanged), new object[] { this, new PropertyChangedEventArgs(propertyName) });
        }
        /// <summary>
        /// Stored through the weak event manager, so bindings and other subscribers are held weakly
        /// rather than by a delegate field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { WeakEventManager.AddEventHandler(value, nameof(PropertyChanged)); }
            remove { WeakEventManager.RemoveEventHandler(value, nameof(PropertyChanged)); }
        }
		#endregion
	}
}
