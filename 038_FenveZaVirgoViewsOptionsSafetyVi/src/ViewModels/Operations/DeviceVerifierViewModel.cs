/*
 * Drives the device identity check in a safety dialog. The user types either a short round-trip
 * code or a serial number, and a match moves VerifierStage from Initial through KeypadShownCode to
 * VerifiedDevice. The owning dialog sets KeypadShownCode, which makes SetupKeypadSecurity save
 * drive parameter (11, 44) and then overwrite it. Dispose writes the saved value back, so the
 * change lasts only as long as this object. CanRequestAction and CanConfirmAction expose the stage
 * to the dialog's commands, and GenerateConfirmationCode turns the keypad code into the value the
 * dialog sends when it confirms.
 */
using FenveZa.Common.Utils.ExtensionMethods;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.WPFUserControls.UIExtentions;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.UICommon.WPFCustomControls.Converters;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class DeviceVerifierViewModel : ViewModelBase
    {
        /// <summary>
        /// Inputs of 1 to 5 characters are tried as round-trip codes, 6 to 9 are rejected, 10 to 18
        /// are tried as serial numbers, and longer ones are rejected. The bounds are also formatted
        /// into the wrong-length warning.
        /// </summary>
        private const int RoundTripCodeMaxLength = 5;

        private const int SerialNumberMinLength = 10;
        private const int SerialNumberMaxLength = 18;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly DialogViewModel _parentDialog;
        private readonly SafetyManager _safetyManager;

        /// <summary>
        /// The stage order matters: HasKeypadShownCode and HasVerifiedUserInput compare with &gt;=,
        /// so a later stage also counts as having passed the earlier ones.
        /// </summary>
        private DeviceVerifierStage _verifierStage;
        private string _roundTripOrSerialNumber;
        private string _warningMessage;

        /// <summary>
        /// Holds the parameter value read before SetupKeypadSecurity overwrote it. It only has
        /// meaning while _userSecurityStatusSet is true.
        /// </summary>
        private PValue _originalUserSecurityValue;

        /// <summary>
        /// True only after this object has written the security parameter with a None status, so
        /// RestoreKeypadSecurity never writes back a value it did not replace.
        /// </summary>
        private bool _userSecurityStatusSet;

        internal DeviceVerifierViewModel(DialogViewModel parentDialog)
        {
            _parentDialog = parentDialog;
            _safetyManager = parentDialog.SafetyManager;

            // CanExecute is CanVerifyUserInput, which needs a non-empty input and no comms failure
            // on the parent dialog.
            VerifyUserInputCommand = new DelegateCommand(VerifyUserInput, CanVerifyUserInput);

            // Set initial state
            VerifierStage = DeviceVerifierStage.Initial;
        }

        public DeviceVerifierStage VerifierStage
        {
            get { return _verifierStage; }
            // The dialog sets KeypadShownCode and VerifyUserInput sets VerifiedDevice. Assigning
            // the current stage again does nothing, so SetupKeypadSecurity runs only when the
            // stage actually changes to KeypadShownCode.
            internal set
            {
                if (_verifierStage != value)
                {
                    _verifierStage = value;

                    if (value == DeviceVerifierStage.KeypadShownCode)
                    {
                        // Runs before the change notifications, so anything reacting to the new
                        // stage sees the parameter already written.
                        SetupKeypadSecurity();
                    }

                    RaisePropertyChanged(() => VerifierStage);
                    // The two derived flags have no backing field and depend on the stage, so they
                    // must be raised here with it.
                    RaisePropertyChanged(() => HasKeypadShownCode);
                    RaisePropertyChanged(() => HasVerifiedUserInput);
                }
            }
        }

        public bool HasKeypadShownCode => VerifierStage >= DeviceVerifierStage.KeypadShownCode;

        public bool HasVerifiedUserInput => VerifierStage >= DeviceVerifierStage.VerifiedDevice;

        public string RoundTripOrSerialNumber
        {
            get { return _roundTripOrSerialNumber; }
            set
            {
                if (_roundTripOrSerialNumber != value)
                {
                    _roundTripOrSerialNumber = value;

                    // Setting this to null will ensure CanVerifyUserInput is called and commands re-evaluated
                    WarningMessage = null;

                    RaisePropertyChanged(() => RoundTripOrSerialNumber);
                }
            }
        }

        public string RoundTripParameterIdentifier
        {
            get
            {
                // Read from the round-trip code parameter on every access; nothing is cached.
                return _safetyManager.SetupMenuManager.RoundTripCodeParameter.Identifier;
            }
        }

        public DelegateCommand VerifyUserInputCommand { get; }

        public string WarningMessage
        {
            get { return _warningMessage; }
            private set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;

                    RaisePropertyChanged(() => WarningMessage);
                    RaisePropertyChanged(() => HasWarningMessage);
                }
            }
        }

        public bool HasWarningMessage => WarningMessage != null;

        /// <summary>
        /// Raises no change notification of its own. It reaches the view through
        /// RaiseAllPropertiesChanged at the end of VerifyUserInput.
        /// </summary>
        public string SuccessMessage { get; private set; }

        public IDrive Drive
        {
            get
            {
                return _safetyManager.SafetyOption.ParentDrive;
            }
        }

        public string DriveName
        {
            get
            {
                // Falls back to SR.UnnamedDrive when there is no drive or its display name is null
                // or empty.
                if (!string.IsNullOrEmpty(Drive?.DisplayName))
                {
                    return Drive.DisplayName;
                }

                return SR.UnnamedDrive;
            }
        }

        /// <summary>
        /// Picks the heavy-duty or normal-duty model property by Drive.IsHeavyDuty(). It returns 0
        /// when there is no drive, or when the chosen property is missing or is not an
        /// IConstantValueProperty. The other duty's value is never used as a fallback.
        /// </summary>
        public decimal MotorShaftPowerkW
        {
            get
            {
                if (Drive != null)
                {
                    if (Drive.IsHeavyDuty())
                    {
                        if (Drive.Model.Property("HDMotorShaftPowerkW") is IConstantValueProperty prop1)
                        {
                            return prop1.Value.AsDecimal;
                        }
                    }
                    else
                    {
                        if (Drive.Model.Property("NDMotorShaftPowerkW") is IConstantValueProperty prop2)
                        {
                            return prop2.Value.AsDecimal;
                        }
                    }
                }

                return 0.0M;
            }
        }

        /// <summary>
        /// Uses the same duty selection and zero fallback as MotorShaftPowerkW, applied to the
        /// rated-current properties.
        /// </summary>
        public decimal DriveRatedCurrentA
        {
            get
            {
                if (Drive != null)
                {
                    if (Drive.IsHeavyDuty())
                    {
                        if (Drive.Model.Property("HDDriveRatedCurrentA") is IConstantValueProperty prop1)
                        {
                            return prop1.Value.AsDecimal;
                        }
                    }
                    else
                    {
                        if (Drive.Model.Property("NDDriveRatedCurrentA") is IConstantValueProperty prop2)
                        {
                            return prop2.Value.AsDecimal;
                        }
                    }
                }

                return 0.0M;
            }
        }

        internal uint KeypadRoundTripCode
        {
            // Calls GetValue at every read, so VerifyRoundTripCode and the dialog's ConfirmStop
            // each use the value read at that moment.
            get { return _safetyManager.SetupMenuManager.RoundTripCodeParameter.GetValue().AsUInt; }
        }

        #region Internal Methods

        /// <summary>
        /// Restoring here undoes SetupKeypadSecurity. The stop dialog calls this from its own
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            RestoreKeypadSecurity();

            base.Dispose();
        }

        /// <summary>
        /// Requests are allowed only before the stage has left Initial.
        /// </summary>
        internal bool CanRequestAction() => VerifierStage == DeviceVerifierStage.Initial;

        internal bool CanConfirmAction() => VerifierStage == DeviceVerifierStage.VerifiedDevice;

        /// <summary>
        /// Odd codes have their low 16 bits inverted and even codes pass through unchanged. For
        /// example, 5 becomes 5 ^ 0xFFFF = 65530, while 4 stays 4. Bits above the low 16 are kept.
        /// </summary>
        internal uint GenerateConfirmationCode(uint keypadCode)
        {
            return keypadCode % 2 == 1 ? keypadCode ^ 0xFFFF : keypadCode;
        }

        #endregion Internal Methods

        #region Verify User Input

        /// <summary>
        /// Allow the user to validate that the device is the one originally
        /// declared by the system commissioner using the following methods:
        /// - Serial Number
        /// - Round Trip Identifier
        /// </summary>
        private bool CanVerifyUserInput() => !_parentDialog.HasCommsFailure && !string.IsNullOrEmpty(RoundTripOrSerialNumber);

        /// <summary>
        /// The length alone picks the check, then the matching verifier decides. For example,
        /// "12345" (5) is tried as a round-trip code, a 7-character entry gets the wrong-length
        /// warning, a 12-character entry is tried as a serial number, and 19 or more characters are
        /// rejected.
        /// </summary>
        private void VerifyUserInput()
        {
            bool isVerified = false;
            WarningMessage = null;

            int? length = RoundTripOrSerialNumber?.Length;
            Logger.Debug($"Verifying user input {RoundTripOrSerialNumber} containing {length} characters.");

            // A null input gives a null length, which matches none of the guarded cases and ends
            // in default.
            switch (length)
            {
                case 0:
                    // String is empty
                    Logger.Warn("Empty round trip code.");
                    WarningMessage = string.Format(SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
                    break;

                // Guards are tried in order, so each one sees only lengths that failed the earlier
                // ones. This case therefore covers 1 to 5, because 0 was caught above.
                case var _ when length <= RoundTripCodeMaxLength:
                    if (VerifyRoundTripCode())
                    {
                        isVerified = true;
                        SuccessMessage = SR.DeviceVerifier_CorrectRoundTripCode;
                    }
                    else
                    {
                        WarningMessage = SR.WarningMessage_IncorrectRoundTripCode;
                    }

                    break;

                case var _ when length < SerialNumberMinLength:
                    WarningMessage = string.Format(SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
                    break;

                case var _ when length <= SerialNumberMaxLength:
                    if (VerifySerialNumber())
                    {
                        isVerified = true;
                        SuccessMessage = SR.DeviceVerifier_CorrectSerialNumber;
                    }
                    else
                    {
                        WarningMessage = SR.DeviceVerifier_WrongSerialNumber;
                    }
                    break;

                default:
                    Logger.Warn("Input string is too long to be either a round trip code or a serial number.");
                    WarningMessage = string.Format(SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
                    break;
            }

            // Only a success changes the stage. A failed check leaves the stage as it was, so the
            // user can try again.
            if (isVerified)
            {
                VerifierStage = DeviceVerifierStage.VerifiedDevice;
            }

            // Refreshes every binding, including SuccessMessage, which raises nothing when it is
            // set.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Text that uint.TryParse rejects, such as text containing letters, counts as a wrong code
        /// rather than an error.
        /// </summary>
        private bool VerifyRoundTripCode()
        {
            bool verified = false;

            // Try to parse the string as a uint. If we can, check if it's the round trip code.
            if (uint.TryParse(RoundTripOrSerialNumber, out uint userInputRoundTripCode))
            {
                verified = userInputRoundTripCode == KeypadRoundTripCode;
                Logger.Debug($"Result of verifying user input as round trip code: {verified}.");
            }
            else
            {
                Logger.Debug("Entered code is correct length for a round trip code but begins with a letter, therefore it can't be a round trip code.");
            }

            return verified;
        }

        /// <summary>
        /// Accepts the serial either as a plain number or as text that
        /// SerialNumberToSerialLabelConverter.ConvertBack turns into a ulong. Anything else is a
        /// mismatch.
        /// </summary>
        private bool VerifySerialNumber()
        {
            bool verified = false;
            // Compares against _safetyManager.ParentDrive, not the Drive property used for
            // display.
            IDrive drive = _safetyManager.ParentDrive;

            // Try to parse the string as a ulong, if we can, we explicitly have a number rather than the form with the S and L characters
            if (ulong.TryParse(RoundTripOrSerialNumber, out ulong userInputSerialNumber))
            {
                verified = userInputSerialNumber == drive.SerialNumber;
            }
            else
            {
                // Convert serial label back to a number
                // Test it against the ulong SN we get from the drive
                var converter = new SerialNumberToSerialLabelConverter();
                var testString = RoundTripOrSerialNumber;
                var convertedResult = converter.ConvertBack(testString, null, null, System.Globalization.CultureInfo.InvariantCulture);

                Logger.Debug($"Converted serial label {testString} to {convertedResult}.");

                // A converted result that is not a ulong, or is zero, never counts as a match.
                if (convertedResult is ulong resultUint)
                {
                    if (resultUint != 0)
                    {
                        verified = resultUint == drive.SerialNumber;
                    }
                }
            }

            Logger.Debug($"Result of verifying user input as drive serial number: {verified}.");

            return verified;
        }

        #endregion Verify User Input

        #region Private

        /// <summary>
        /// Writes the security parameter (11, 44) as 1 on Affinity-family devices and as 2 on all
        /// others. Nothing is written if the device or the parameter is missing, or if the
        /// parameter already holds the target value. In those cases _userSecurityStatusSet stays
        /// false and Dispose leaves the parameter alone.
        /// </summary>
        private void SetupKeypadSecurity()
        {
            var device = _safetyManager.ParentDrive;
            if (device != null)
            {
                var userSecurity = device.Parameter(11, 44);
                if (userSecurity == null)
                {
                    return;
                }

                // Reads from the device before userSecurity.Value is tested and saved below.
                userSecurity.GetValue();

                bool deviceIsAffinity = device.Classifier.Family.Value == Devices.Conventions.Identifiers.DeviceFamily.Affinity;

                if (deviceIsAffinity && userSecurity.Value.AsUInt == 1)
                {
                    return;
                }

                if (!deviceIsAffinity && userSecurity.Value.AsUInt == 2)
                {
                    return;
                }

                // Saved before the write so that RestoreKeypadSecurity can put it back.
                _originalUserSecurityValue = userSecurity.Value;

                var result = userSecurity.SetValue(deviceIsAffinity ? new PValue(1) : new PValue(2));

                // Any status other than ValueStatus.None leaves the flag false, so the saved value
                // is not written back after a failed write.
                if (result != ValueStatus.None)
                {
                    Logger.Warn("Could not successfully set security parameter in the drive.");
                    return;
                }

                Logger.Debug("Successfully set security parameter in the drive.");

                _userSecurityStatusSet = true;
            }
        }

        /// <summary>
        /// Writes the saved value back at most once. The flag is cleared even when the device or
        /// parameter is gone, so a second Dispose does nothing.
        /// </summary>
        private void RestoreKeypadSecurity()
        {
            if (_userSecurityStatusSet)
            {
                var device = _safetyManager.ParentDrive;
                if (device != null)
                {
                    var userSecurity = device.Parameter(11, 44);
                    if (userSecurity != null)
                    {
                        userSecurity.SetValue(_originalUserSecurityValue);
                    }
                }

                _userSecurityStatusSet = false;
                Logger.Debug("Successfully restored security parameter in the drive.");
            }
        }

        #endregion Private
    }
}
