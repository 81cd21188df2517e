using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Setup.Controls.MotorAndFeedback.Filters;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Telemetry;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using QuaneniaSoftware.Windows.Controls.Editors;
using NLog;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels
{
    /// <summary>
    /// ViewModel used to generate a motor selection pane.
    /// </summary>
    public class MotorSelectionViewModel : DatabaseSelectionViewModel<MotorViewModel>
    {
        #region Constants

        /// <summary>
        /// Searches with more wildcard characters than this return an empty list instead of running
        /// the regex search.
        /// </summary>
        private const int WildCardMax = 1;

        #endregion

        #region private Fields
        private string _SearchBoxText;
        private string _lastSubmittedMotorUid;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        // The list of motors which are currently displayed on the screen.
        private IEnumerable<MotorViewModel> _availableMotors;

        // The status of the drive and the capabilities that depend on that status.
        private DriveCapabilities _driveCapabilities;

        #endregion

        /// <summary>
        /// Initialize a new instance of the <see cref="MotorSelectionViewModel"/> class.
        /// </summary>
        public MotorSelectionViewModel()
        {
            FilterByEntryType = MechanicalDeviceType.All;
            AssociationTitle = Properties.Resources.MotorSelectionViewModel_MotorSelectionViewModel_AssociationTitle;
        }

        /// <summary>
        /// The extra notifications keep dependent properties in step: a new SelectedItem also
        /// changes SelectedMotor, and switching between custom and stock changes which motors
        /// qualify.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (Equals(propertyName, "SelectedItem"))
            {
                base.OnPropertyChanged("SelectedMotor");
            }
            if (Equals(propertyName, "IsCustom") || Equals(propertyName, "IsStock"))
            {
                base.OnPropertyChanged("AvailableMotors");
            }
        }
        /// <summary>
        /// Gets or sets the motor selected from the motor database.
        /// </summary>
        public IMotor SelectedMotor
        {
            get
            {
                return SelectedItem?.Motor;
            }
            set
            {
                using (TelemetryProvider.StartChildAction($"Selecting {value?.UniqueIdentifier ?? "<none>"} Motor", "device-motor", () => LogSelectedMotor(value)))
                {
                    // A null value still creates a MotorViewModel, so SelectedItem is never null
                    // after this setter runs, though its Motor may be.
                    SelectedItem = new MotorViewModel(value, AddEntityCommand, RemoveEntityCommand);
                }

                // Indicate that the incoming value is from a "submitted" event, can be used to restore popup when selecting the same item
                _lastSubmittedMotorUid = SelectedItem?.Motor?.UniqueIdentifier ?? string.Empty;
            }
        }

        /// <summary>
        /// Attempts to decode the selected motors nameplate.
        /// </summary>
        public string DecodedNameplate
        {
            get
            {
                return DecodeNameplate();
            }
        }

        /// <summary>
        /// Updates the string contained in the motor selection combo box.
        /// </summary>
        public string SearchBoxText
        {
            get
            {
                return _SearchBoxText;
            }

            set
            {
                _SearchBoxText = value;
                OnPropertyChanged(nameof(SearchBoxText));
            }
        }

        /// <summary>
        /// Attempt to decode the nameplate within the searchBox.
        /// </summary>
        private string DecodeNameplate()
        {
            return "";
        }

        /// <summary>
        /// Gets the motors available given the search string and current mode.
        /// </summary>
        public IEnumerable<MotorViewModel> AvailableMotors
        {
            get
            {
                return _availableMotors;
            }
        }

        /// <summary>
        /// Generates a list of motors which fit values within the motor selector search box.
        /// </summary>
        /// <param name="motorSearchInput">The text from the motor search box.</param>
        public void GenerateMotorList(string motorSearchInput)
        {
            var fallbackMotorList = new List<MotorViewModel>();
            // An empty input or one with two or more wildcards gives an empty list rather than
            // every motor, so the popup stays closed for such input.
            if (string.IsNullOrEmpty(motorSearchInput) || (ExceedsWildCardMax(motorSearchInput)))
            {
                _availableMotors = fallbackMotorList;
            }
            else
            {
                _availableMotors = FindByNameplate(motorSearchInput);
            }
        }

        /// <summary>
        /// Convert the nameplate entered into the textbox to a collection of entities.
        /// </summary>
        /// <param name="nameplate">The Motor nameplate to be decoded.</param>
        /// <returns>The matching motors.</returns>
        public IEnumerable<MotorViewModel> FindByNameplate(string nameplate)
        {
            // Escape regex characters, apply the wildcard chars, and convert to a regex string identifier.
            var regexString = Regex.Escape(nameplate).Replace(@"\*", ".");

            // Create the regular expression pattern matching from the start of a string.
            var startPattern = new Regex(@"^" + regexString, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(5));

            // Create the regular expression match, matching the word boundaries (intended for use of PM Motors)
            var wordBoundaryPattern = new Regex(@"\b" + regexString + @"\w*", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(5));

            // Get the device capabilities from the drive.
            RefreshDriveCapabilities();

            // Set up the matches which will be made.
            var matches = new List<MotorViewModel>();
            // AllEntityViewModels already filters by stock or custom mode and by compatible types;
            // the loop below narrows that result further.
            var databaseMotors = AllEntityViewModels();
            var customMotors = new List<MotorViewModel>();
            var duplicateFilter = new HashSet<string>();
            var searchPool = new List<MotorViewModel>();

            // Narrow down the pool which will be searched by skipping motors which are not compatible with the current drive
            // Also, only custom motors which are unique
            foreach (var motorModel in databaseMotors)
            {
                // Check if the motor type is supported by the drive.
                IMotor motor = motorModel.Motor;
                // Capabilities were refreshed just above, so this check uses the current drive
                // state rather than the state from an earlier search.
                if (motor != null && MotorIsSuitableForDrive(motor))
                {
                    // Unique custom motors are kept apart; other non-servo motors form the search pool.
                    if (motor.IsCustom && duplicateFilter.Add(motor.UniqueIdentifier))
                    {
                        // A custom motor whose identifier has already been seen fails the Add call
                        // and falls through to the non-servo pool, so a repeated non-servo custom
                        // motor can still match there.
                        customMotors.Add(motorModel);
                    }
                    else if (!motor.Type.Equals(MechanicalDeviceType.PMServoMotors))
                    {
                        // Servo motors are left out of the pool because the servo filter below
                        // returns them, and including them here would list them twice.
                        searchPool.Add(motorModel);
                    }
                }
            }

            // Find the pattern match from the custom motors.
            foreach (var customMotor in customMotors)
            {
                // Custom motors match only from the start of "Manufacturer Nameplate", so a search
                // for "ab" matches "Abc 123" but not "Xy Abc".
                if (MotorRegexMatch(customMotor, startPattern))
                {
                    matches.Add(customMotor);
                }
            }

            // Use the pattern to search for PM motors
            var pmMatches = MotorTypeIsSuitableForDrive(MechanicalDeviceType.PMServoMotors) 
                ? PMServoFilter.SearchByNameplateOrManufacturer(regexString) 
                : Enumerable.Empty<MotorViewModel>();
            // Servo matches are added after custom matches, so the result order is custom, then
            // servo, then other motors.
            matches.AddRange(pmMatches);

            // Find each of the matches and add to the match list, wildcard search on the search pool.
            var retMatches = searchPool.Where(m => MotorRegexMatch(m, wordBoundaryPattern));
            // The Where is deferred, so the matches are tested against the pattern while the list
            // is being filled; each pattern has a 5 ms limit, and a timeout counts as no match.
            matches.AddRange(retMatches);
            return matches;
        }

        /// <summary>
        /// Check that text received by regular expression pattern resultes in a match.
        /// </summary>
        /// <param name="view">ViewModel containing the translations for the nameplate.</param>
        /// <param name="pattern">Regular expression pattern used for matching.</param>
        /// <returns>TRUE if the manufacturer and nameplate match the pattern, FALSE if not.</returns>
        private bool MotorRegexMatch(MotorViewModel view, Regex pattern)
        {
            if (view == null)
            {
                return false;
            }
            // The manufacturer and nameplate are joined with a space so that word-boundary
            // patterns can match the start of either part.
            string combinedText = view.Manufacturer + " " + view.Nameplate;
            return IsRegexMatch(combinedText, pattern);
        }

        /// <summary>
        /// Check that the string provided matches with the pattern.
        /// </summary>
        /// <param name="text">The text to be operated on.</param>
        /// <param name="pattern">The pattern to find within the provided text.</param>
        /// <returns>TRUE if a sucessful match is found, FALSE if not.</returns>
        /// <remarks> This method adds log handling for error throwing if the match is taking too long. </remarks>
        private bool IsRegexMatch(string text, Regex pattern)
        {
            try
            {
                return pattern.IsMatch(text);
            }
            catch (Exception e)
            {
                // Any exception, including a RegexMatchTimeoutException from the 5 ms limit, is
                // logged and counted as no match, so one slow entry cannot abort the whole search.
                Logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Check that the nameplate provided does not exceed the max allowable wildcard entries in the search.
        /// </summary>
        private bool ExceedsWildCardMax(string nameplate)
        {
            int wildCardCount = 0;
            foreach (char character in PMServoFilter.WildCardChars)
            {
                // The input is upper-cased before counting, so the wildcard characters are
                // compared against an upper-case copy of the input.
                wildCardCount += nameplate.ToUpper().Count(c => c.Equals(character));
            }
            return wildCardCount > WildCardMax;
        }

        /// <summary>
        /// Gets all entity ViewModels.
        /// </summary>
        /// <returns>All the entities.</returns>
        protected override IEnumerable<MotorViewModel> AllEntityViewModels()
        {
            // List of motorTypes to add to the return values
            List<MechanicalDeviceType> motorTypes;

            // Ensure the device capabilities are up to date
            RefreshDriveCapabilities();

            // The view models to return.
            var retEntities = new List<MotorViewModel>();

            // Get the motor types compatible with the device.
            motorTypes = DriveModeAdvice.CompatibleMotorTypes(Device).ToList();

            // Add the database motors
            if (DatabaseEntries != null)
            {
                // Iterate through the motors
                foreach (var motor in DeviceSupportProvider.MechanicalDeviceProvider.AllMotors)
                {
                    // Check that the type is supported.
                    if (FilterByEntryType == MechanicalDeviceType.All || FilterByEntryType == motor.Type)
                    {
                        // Each motor is bound to the current device before it is added, so any
                        // values that depend on the device reflect the connected drive.
                        motor.SetDevice(Device);

                        // Populate lists of custom and stock motors
                        if (IsStock)
                        {
                            if (motorTypes.Contains(motor.Type) && !motor.IsCustom)
                            {
                                AddEntities(retEntities, motor);
                            }
                        }
                        else if (IsCustom)
                        {
                            if (motorTypes.Contains(motor.Type) && motor.IsCustom)
                            {
                                AddEntities(retEntities, motor);
                            }
                        }
                        else if (motorTypes.Contains(motor.Type))
                        {
                            AddEntities(retEntities, motor);
                        }
                    }
                }
            }

            // Sort the compatible motors first, from largest to smallest apparent rated current.
            return retEntities.OrderBy(e => !e.Compatible).ThenByDescending(motor => motor.Motor.CurrentNominal);
        }

        /// <summary>
        /// Insert a motor view model into the supplied list of motor view models.
        /// </summary>
        /// <param name="entities">The list of view models.</param>
        /// <param name="motor">The motor to add.</param>
        private void AddEntities(List<MotorViewModel> entities, IMotor motor)
        {
            // Compatible is set when the entry is created, using the capabilities refreshed by the
            // caller, so it is not updated if the drive changes later.
            entities.Add(new MotorViewModel(motor, AddEntityCommand, RemoveEntityCommand) 
                { Compatible = MotorIsCompatibleWithDrive(motor) });
        }

        /// <summary>
        /// Calculates the drive capabilities, and provides exposure of the related properties.
        /// </summary>
        private void RefreshDriveCapabilities()
        {
            // A new snapshot is built on every call, so the limits always reflect the device's
            // mode and model at the time of the call.
            _driveCapabilities = new DriveCapabilities(Device);
        }

        /// <summary>
        /// Determines whether the given motor can be used with the connected device, in it's current configuration.
        /// </summary>
        /// <param name="motor">The motor which should be checked for compatability.</param>
        /// <returns>Whether the motor is compatible with the connected device.</returns>
        private bool MotorIsCompatibleWithDrive(IMotor motor)
        {
            // Internal functions, to verify the compatibility for each drive.
            bool MotorVoltageIsSuitableForDrive() => _driveCapabilities.VoltageLowerLimit <= motor.Voltage && motor.Voltage <= _driveCapabilities.VoltageUpperLimit;
            // The check is inclusive, so a motor rated at exactly the drive's current limit counts
            // as compatible.
            bool MotorCurrentIsSuitableForDrive() => motor.CurrentNominal <= _driveCapabilities.CurrentSupplyLimit;

            // Ensure that the check has not become stale, the drive capabilities array has changed and is now null.
            if (motor == null || _driveCapabilities == null) { return false; }

            // Call the functions and return the result.
            return MotorTypeIsSuitableForDriveMode(motor) && MotorVoltageIsSuitableForDrive() && MotorCurrentIsSuitableForDrive();
        }

        /// <summary>
        /// Determines whether the motor is compatible with the type of motors supported by the drive mode.
        /// </summary>
        /// <param name="motor">The motor which should be checked for compatability.</param>
        /// <returns>Whether the motor type is compatible with the connected device.</returns>
        private bool MotorTypeIsSuitableForDriveMode(IMotor motor)
        {
            // Ensure that the check has not become stale, the drive capabilities array has changed and is now null.
            if (motor == null || _driveCapabilities == null) { return false; }

            // This checks the type against the current drive mode, which is stricter than the
            // device-wide check used to filter the search pool.
            return _driveCapabilities.SupportedMotorTypesForMode.Contains(motor.Type);
        }

        /// <summary>
        /// Determines whether the motor is compatible with the type of motors supported by the drive connected.
        /// </summary>
        /// <param name="type">The type of motor to be studied compatability for.</param>
        /// <returns>Whether the motor type is compatible with the connected device.</returns>
        private bool MotorTypeIsSuitableForDrive(MechanicalDeviceType type)
        {
            // Zero, and empty types are never suitable motors.
            if (type == MechanicalDeviceType.None || _driveCapabilities == null) { return false; }

            // The type is checked against every mode of the device, so servo matching is enabled
            // even when the current mode does not support servo motors.
            return _driveCapabilities.SupportedMotorTypesForDevice.Contains(type);
        }

        /// <summary>
        /// Gets whether the provided motor is within the types supported for the drive connected.
        /// </summary>
        /// <param name="motor">The motor to interrorgate.</param>
        /// <returns>True if the motor type is supported by the connected drive(s).</returns>
        private bool MotorIsSuitableForDrive(IMotor motor)
        {
            // Ensure that the check has not become stale, the drive capabilities array has changed and is now null.
            if (motor == null || _driveCapabilities == null) { return false; }
            return _driveCapabilities.SupportedMotorTypesForDevice.Contains(motor.Type);
        }

        /// <summary>
        /// Indicates the user to make another selection by opening the 
        /// popup in the motor selection combo box.
        /// </summary>
        internal void IndicateNewMotors(AutoCompleteBox searchBoxObject)
        {
            var availableMotors = AvailableMotors;
            // The motors are enumerated once and the count is kept; a deferred query would
            // otherwise be run again on every access.
            var availableCount = availableMotors.Count();
            if (availableCount == 1)
            {
                // Make sure to show list after conversion
                if (string.IsNullOrEmpty(_lastSubmittedMotorUid))
                {
                    searchBoxObject.IsPopupOpen = true;
                }
                else
                {
                    // The popup stays closed when the only match is the motor that was just
                    // submitted, so selecting an item does not reopen the list for that same item.
                    searchBoxObject.IsPopupOpen = _lastSubmittedMotorUid != availableMotors.First().Uid;

                    // Whenever the UID is accessed, it will automatically be reset.
                    _lastSubmittedMotorUid = string.Empty;
                }
            }
            else
            {
                // With zero matches or several matches, the popup opens only when there is at
                // least one motor to show.
                searchBoxObject.IsPopupOpen = AvailableMotors.Count() > 0;
            }

            // The notification is raised after the popup state is set, so the bound list refreshes
            // with the new motors.
            OnPropertyChanged(nameof(AvailableMotors));
        }

        /// <summary>
        /// Create a dictionary containing properties of a given motor instance that are needed for telemetry.
        /// </summary>
        /// <param name="motor">Motor instance to package into a telemetry-ready dictionary object.</param>
        /// <returns>
        /// Dictionary of motor properties.
        /// </returns>
        internal static IDictionary<string, object> LogSelectedMotor(IMotor motor)
        {
            Dictionary<string, object> tags = new Dictionary<string, object>();
            if (motor == null)
            {
                // A null motor is still logged with a single tag, so that a cleared selection is
                // recorded in telemetry.
                tags.Add("SelectedMotor", "<null>");
            }
            else
            {
                tags.Add("Type", motor.Type);
                tags.Add("Model", motor.Model);
                tags.Add("Manufacturer", motor.Manufacturer);
                tags.Add("UniqueIdentifier", motor.UniqueIdentifier);
                tags.Add("IsCustom", motor.IsCustom);
            }
            return tags;
        }

        /// <summary>
        /// Represents the capability of the drive to accept specific types of motor.
        /// </summary>
        private class DriveCapabilities
        {
            /// <summary>
            /// Gets whether the drive is valid for capability calculation.
            /// </summary>
            public bool Valid { get; }

            /// <summary>
            /// Gets the list of supported motors when the drive mode is addressed.
            /// </summary>
            public IEnumerable<MechanicalDeviceType> SupportedMotorTypesForMode { get; }

            /// <summary>
            /// Gets the list of supported motors when only the device identity is addressed .
            /// </summary>
            public IEnumerable<MechanicalDeviceType> SupportedMotorTypesForDevice { get; }

            /// <summary>
            /// Gets the fundamental Ampere units of current which can be supplied by the drive.
            /// </summary>
            public decimal CurrentSupplyLimit { get; }
            /// <summary>
            /// Gets the lowest value of voltage which can be supplied by the drive.
            /// </summary>
            public int VoltageLowerLimit { get; }
            /// <summary>
            /// Gets the highest value of voltage which can be supplied by the drive.
            /// </summary>
            public int VoltageUpperLimit { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="DriveCapabilities"/> class
            /// </summary>
            /// <param name="drive">The drive on which the calculations are made.</param>
            public DriveCapabilities(IDevice drive)
            {
                // Valid is only recorded here; the limits below are still computed from
                // null-tolerant calls even when Valid is false.
                Valid = drive?.Classifier != null;

                // Get the compatible motor types for the driver on it's current status.
                SupportedMotorTypesForMode = DriveModeAdvice.CompatibleMotorTypes(drive, (DriveModes?)drive?.Mode?.Value ?? default(DriveModes)).ToList();

                // Get the implied motor support irrespective of the mode.
                SupportedMotorTypesForDevice = DriveModeAdvice.CompatibleMotorTypes(drive).ToList();

                // Calculate the outstanding drive capabilities.
                CurrentSupplyLimit = (drive?.Model?.RatedCurrentX10 ?? 0) * 0.15m;
                VoltageLowerLimit = DriveModeAdvice.DriveMotorVoltageLowerLimit(drive?.Model);
                VoltageUpperLimit = DriveModeAdvice.DriveMotorVoltageUpperLimit(drive?.Model);
            }
        }
    }
}
