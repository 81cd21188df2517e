/*
 * Checks that the user has typed either the round-trip code held in the setup menu's round-trip
 * code parameter or the drive's serial number. Setting VerifierStage to KeypadShownCode switches
 * the drive's keypad security parameter to the value this step needs and remembers the old value;
 * Dispose writes the old value back. VerifyUserInputCommand sorts the typed text by its length and
 * checks it against the round-trip code or the serial number. On success it moves the stage to
 * VerifiedDevice, which CanConfirmAction and HasVerifiedUserInput depend on. Warning and success
 * messages for the view are set along the way.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// ViewModel for the device verifier.
    /// </summary>
    public class DeviceVerifierViewModel : ViewModelBase
    {
        /// <summary>
        /// Length bands used by VerifyUserInput: 1 to 5 characters are treated as a round-trip code
        /// and 10 to 18 as a serial number. Lengths of 0, 6 to 9 or more than 18 get the
        /// wrong-number-of-digits warning, whose text is filled with 5 and 10.
        /// </summary>
        private const int RoundTripCodeMaxLength = 5;
        private const int SerialNumberMinLength = 10;
        private const int SerialNumberMaxLength = 18;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();


        #region members
        private readonly DialogViewModel _parentDialog;
        private readonly SafetyManager _safetyManager;

        private DeviceVerifierStage _verifierStage;
        private string _roundTripOrSerialNumber;
        private string _warningMessage;
        /// <summary>
        /// Hold the security parameter value read before SetupKeypadSecurity changed it, and
        /// whether that write succeeded. RestoreKeypadSecurity writes the value back only when the
        /// flag is set, and then clears the flag.
        /// </summary>
        private PValue _originalUserSecurityValue;
        private bool _userSecurityStatusSet;
        #endregion

        internal DeviceVerifierViewModel(DialogViewModel parentDialog)
        {
            _parentDialog = parentDialog;
            _safetyManager = parentDialog.SafetyManager;
            this.VerifyUserInputCommand = new DelegateCommand(this.VerifyUserInput, this.CanVerifyUserInput);
            // Only KeypadShownCode triggers the keypad security change, so setting the initial
            // stage here does not touch the drive.
            this.VerifierStage = DeviceVerifierStage.Initial;
        }

        /// <summary>
        /// The current stage of the verification process
        /// </summary>
        public DeviceVerifierStage VerifierStage
        {
            get
            {
                return this._verifierStage;
            }
            internal set
            {
                // Moving to KeypadShownCode writes the keypad security parameter before any
                // notification, so bindings see the new stage only after the drive write was
                // attempted. Setting the same stage again does not repeat the write.
                // HasKeypadShownCode and HasVerifiedUserInput are derived from the stage, so they
                // are notified along with it.
                if (this._verifierStage != value)
                {
                    this._verifierStage = value;
                    if (value == DeviceVerifierStage.KeypadShownCode)
                    {
                        this.SetupKeypadSecurity();
                    }
                    this.RaisePropertyChanged("VerifierStage");
                    this.RaisePropertyChanged("HasKeypadShownCode");
                    this.RaisePropertyChanged("HasVerifiedUserInput");
                }
            }
        }

        /// <summary>
        /// True if the keypad has shown the round-trip code.
        /// </summary>
        public bool HasKeypadShownCode
        {
            get
            {
                // Compares by the enum's order, so any stage at or after KeypadShownCode counts.
                return this.VerifierStage >= DeviceVerifierStage.KeypadShownCode;
            }
        }

        /// <summary>
        /// True if the round-trip or serial number entered by the user has been verified.
        /// </summary>
        public bool HasVerifiedUserInput
        {
            get
            {
                return this.VerifierStage >= DeviceVerifierStage.VerifiedDevice;
            }
        }

        /// <summary>
        /// The serial number or round-trip code entered by the user.
        /// </summary>
        public string RoundTripOrSerialNumber
        {
            get
            {
                return this._roundTripOrSerialNumber;
            }
            set
            {
                if (this._roundTripOrSerialNumber != value)
                {
                    this._roundTripOrSerialNumber = value;
                    // Any edit clears the previous warning so that it no longer refers to old
                    // text.
                    this.WarningMessage = null;
                    this.RaisePropertyChanged("RoundTripOrSerialNumber");
                }
            }
        }

        /// <summary>
        /// Identifier for the round-trip code parameter in the safe mode
        /// </summary>
        public string RoundTripParameterIdentifier
        {
            get
            {
                // No hard-coded identifiers allowed!
                return _safetyManager.SetupMenuManager.RoundTripCodeParameter.Identifier;
            }
        }

        /// <summary>
        /// The command for starting the process of verifying the user input.
        /// </summary>
        public DelegateCommand VerifyUserInputCommand { get; }

        /// <summary>
        /// Warning message to display on screen.
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return this._warningMessage;
            }
            private set
            {
                if (this._warningMessage != value)
                {
                    this._warningMessage = value;
                    this.RaisePropertyChanged("WarningMessage");
                    this.RaisePropertyChanged("HasWarningMessage");
                }
            }
        }

        /// <summary>
        /// Return true if WarningMessage is not null
        /// </summary>
        public bool HasWarningMessage
        {
            get
            {
                return this.WarningMessage != null;
            }
        }

        /// <summary>
        /// Success message to display on screen.
        /// </summary>
        public string SuccessMessage { get; private set; }

        /// <summary>
        /// Gets the drive.
        /// </summary>
        public IDrive Drive
        {
            get
            {
                return this._safetyManager.SafetyOption.ParentDrive;
            }
        }

        /// <summary>
        /// Gets the drive name.
        /// </summary>
        public string DriveName
        {
            get
            {
                // Falls back to the unnamed-drive string when there is no drive or when its
                // display name is null or empty.
                return !string.IsNullOrEmpty(this.Drive?.DisplayName) ? this.Drive.DisplayName : Strings.SR.UnnamedDrive;
            }
        }

        /// <summary>
        /// Gets the motor shaft power.
        /// </summary>
        public decimal MotorShaftPowerkW
        {
            get
            {
                // Heavy-duty drives read the HD model property and other drives the ND one. With
                // no drive, a missing property, or a property that is not a constant value, the
                // result is 0.
                if (this.Drive != null)
                {
                    if (this.Drive.IsHeavyDuty())
                    {
                        var power = this.Drive.Model.Property("HDMotorShaftPowerkW") as IConstantValueProperty;
                        if (power != null)
                        {
                            return power.Value.AsDecimal;
                        }
                    }
                    else
                    {
                        var power = this.Drive.Model.Property("NDMotorShaftPowerkW") as IConstantValueProperty;
                        if (power != null)
                        {
                            return power.Value.AsDecimal;
                        }
                    }
                }

                return 0.0M;
            }
        }

        /// <summary>
        /// Gets the rated intended output current.
        /// </summary>
        public decimal DriveRatedCurrentA
        {
            get
            {
                // Uses the same heavy-duty or normal selection as MotorShaftPowerkW, but with the
                // rated-current properties; the result is 0 when they are unavailable.
                if (this.Drive != null)
                {
                    if (this.Drive.IsHeavyDuty())
                    {
                        var ratedCurrent = this.Drive.Model.Property("HDDriveRatedCurrentA") as IConstantValueProperty;
                        if (ratedCurrent != null)
                        {
                            return ratedCurrent.Value.AsDecimal;
                        }
                    }
                    else
                    {
                        var ratedCurrente = this.Drive.Model.Property("NDDriveRatedCurrentA") as IConstantValueProperty;
                        if (ratedCurrente != null)
                        {
                            return ratedCurrente.Value.AsDecimal;
                        }
                    }
                }

                return 0.0M;
            }
        }
        #region private properties

        /// <summary>
        /// Calls GetValue on the round-trip code parameter on every access rather than caching the
        /// result.
        /// </summary>
        internal uint KeypadRoundTripCode
        {
            get
            {
                // No hard-coded identifiers allowed!
                return _safetyManager.SetupMenuManager.RoundTripCodeParameter.GetValue().AsUInt;
            }
        }

        #endregion

        /// <summary>
        /// Clean up resources.
        /// </summary>
        public override void Dispose()
        {
            // Puts keypad security back before base cleanup; this does nothing if
            // SetupKeypadSecurity never wrote a new value.
            this.RestoreKeypadSecurity();
            base.Dispose();
        }

        /// <summary>
        /// The user can request an action if nothing has been done yet
        /// </summary>
        /// <returns>true if the user can request an action</returns>
        internal bool CanRequestAction()
        {
            return this.VerifierStage == DeviceVerifierStage.Initial;
        }

        /// <summary>
        /// The user can confirm an action if the device has been verified
        /// </summary>
        /// <returns>true if the user can confirm an action</returns>
        internal bool CanConfirmAction()
        {
            return this.VerifierStage == DeviceVerifierStage.VerifiedDevice;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Not appropriate.")]
        internal uint GenerateConfirmationCode(uint keypadCode)
        {
            // Even codes are returned unchanged, while odd codes have their low 16 bits inverted
            // by the XOR and any higher bits kept. For example, 12 gives 12, while 5 (0x0005)
            // gives 0xFFFA, which is 65530.
            if (keypadCode % 2 == 0)
            {
                return keypadCode;
            }
            return  keypadCode ^ 0x0000FFFF;
        }

        private bool CanVerifyUserInput()
        {
            // The command is disabled during a communications failure in the parent dialog or
            // while nothing has been typed.
            return !this._parentDialog.HasCommsFailure
                && !string.IsNullOrEmpty(this.RoundTripOrSerialNumber);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches any exception and reports a warning.")]
        private void VerifyUserInput()
        {
            // The stage advances only when one of the two checks below sets this flag.
            bool userInputValidated = false;
            // Do this by default - it will be set later
            this.WarningMessage = null;

            // A null input gives a null length, which fails every lifted comparison below and
            // falls through to the too-long branch. CanVerifyUserInput keeps null and empty text
            // from enabling the command.
            int? lengthOfRoundTripOrSerialNumberString = this.RoundTripOrSerialNumber?.Length;
            Logger.Debug($"Verifying user input {this.RoundTripOrSerialNumber} containing {lengthOfRoundTripOrSerialNumberString} digits.");

            // Work out what we have been given
            if (lengthOfRoundTripOrSerialNumberString == 0)
            {
                Logger.Warn("Empty round trip code.");
                // No data entered - only a slight warning is enough
                this.WarningMessage = string.Format(CultureInfo.CurrentCulture, SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
            }
            else if (lengthOfRoundTripOrSerialNumberString <= RoundTripCodeMaxLength)
            {
                // Let's see if we can verify the round-trip code
                if (this.VerifyRoundTripCode())
                {
                    // Reached by a matching entry of 1 to 5 characters; for example, "00123"
                    // parses to 123 and passes when the round-trip code parameter reads 123.
                    // SuccessMessage is set here without notification, and the refresh at the end
                    // publishes it.
                    userInputValidated = true;
                    SuccessMessage = SR.DeviceVerifier_CorrectRoundTripCode;
                }
                else
                {
                    this.WarningMessage = SR.WarningMessage_IncorrectRoundTripCode;
                }
            }
            else if (lengthOfRoundTripOrSerialNumberString < SerialNumberMinLength)
            {
                // No round trip code and not enough numbers for a serial number
                this.WarningMessage = string.Format(CultureInfo.CurrentCulture, SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
            }
            else if (lengthOfRoundTripOrSerialNumberString <= SerialNumberMaxLength)
            {
                if (this.VerifySerialNumber())
                {
                    userInputValidated = true;
                    SuccessMessage = SR.DeviceVerifier_CorrectSerialNumber;
                }
                else
                {
                    // Covers both a mismatch and text that is not a whole number, such as an entry
                    // containing letters, because VerifySerialNumber returns false when parsing
                    // fails.
                    this.WarningMessage = SR.DeviceVerifier_WrongSerialNumber;
                }
            }
            else
            {
                Logger.Warn("Input string is too long to be either a round trip code or a serial number.");
                // Too long
                this.WarningMessage = string.Format(CultureInfo.CurrentCulture, SR.DeviceVerifier_WrongNumberOfDigits, RoundTripCodeMaxLength, SerialNumberMinLength);
            }

            if (userInputValidated)
            {
                // Only success moves the stage; a failed attempt leaves the stage where it was, so
                // the user can try again.
                this.VerifierStage = DeviceVerifierStage.VerifiedDevice;
            }

            // Refreshes every binding, including SuccessMessage, whose setter raises no change of
            // its own.
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>Verifies the round trip code.</summary>
        /// <returns>true if the user input was verified as being the round trip code</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches any exception and reports a warning.")]
        private bool VerifyRoundTripCode()
        {
            bool userInputVerified = false;
            uint userEnteredValue;
            // Parsing as uint rejects non-numeric text and values above uint.MaxValue; in either
            // case the method logs a warning and returns false instead of throwing.
            if (uint.TryParse(this.RoundTripOrSerialNumber, out userEnteredValue))
            {
                userInputVerified = (userEnteredValue == this.KeypadRoundTripCode);
                Logger.Debug($"Result of verifying user input as round trip code: {userInputVerified}.");
            }
            else
            {
                // Our parsing failed
                Logger.Warn("Failed to convert input value to uint.");
            }
            return userInputVerified;
        }

        /// <summary>Verifies the serial number</summary>
        /// <returns>true if the user input was verified as being the drive serial number</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches any exception and reports a warning.")]
        private bool VerifySerialNumber()
        {
            bool userInputVerified = false;
            ulong userEnteredValue;
            // A ulong holds up to 20 digits, so every 10 to 18 digit number parses; text with
            // other characters fails to parse and the method returns false.
            if (ulong.TryParse(this.RoundTripOrSerialNumber, out userEnteredValue))
            {
                IDrive drive = _safetyManager.ParentDrive;
                userInputVerified = (userEnteredValue == drive.SerialNumber);
                Logger.Debug($"Result of verifying user input as drive serial number: {userInputVerified}.");

            }
            else
            {
                // Our parsing failed
                Logger.Warn("Failed to parse " + this.RoundTripOrSerialNumber + " to ulong.");
            }
            return userInputVerified;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches any exception and reports a warning.")]
        private void SetupKeypadSecurity()
        {
            IDrive drive = _safetyManager.ParentDrive;
            // With no drive or no security parameter, nothing is changed and the flag stays false,
            // so Dispose has nothing to restore.
            if (drive != null)
            {
                IParameter securityInKWh = drive.Parameter(11, 44);

                if (securityInKWh == null)
                {
                    // We won't know the security setting so have to do nothing        
                    return;
                }
                securityInKWh.GetValue();
                // Drives of the GT8 family are expected to hold 1 in this parameter and all other
                // drives 2. If the value already matches, nothing is written or recorded.
                bool keypadOnlyAccessSecurity = (drive.Classifier.Family.Value == Products.GT8Family);

                if ((keypadOnlyAccessSecurity && (securityInKWh.Value.AsUInt == 1)) || (!keypadOnlyAccessSecurity && (securityInKWh.Value.AsUInt == 2)))
                {
                    // Keypad is already acting in the correct mode
                    return;
                }

                // The old value is saved before writing. The restore flag is set only when
                // SetValue returns the default status, so a failed write is never undone later.
                this._originalUserSecurityValue = securityInKWh.Value;
                if (securityInKWh.SetValue((keypadOnlyAccessSecurity ? new PValue(1) : new PValue(2))) !=
                    default(FenveZa.Parameters.Values.ValueStatus))
                {
                    Logger.Warn("Could not successfully set security parameter in the drive.");
                    return;
                }
                else
                {
                    Logger.Debug("Successfully set security parameter in the drive.");
                }

                this._userSecurityStatusSet = true;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches any exception and reports a warning.")]
        private void RestoreKeypadSecurity()
        {
            if (!this._userSecurityStatusSet)
            {
                return;
            }
            IDrive drive = _safetyManager.ParentDrive;
            if (drive != null)
            {
                IParameter securityInKWh = drive.Parameter(11, 44);
                if (securityInKWh != null)
                {
                    securityInKWh.SetValue(this._originalUserSecurityValue);
                }
            }
            // Clearing the flag makes a second call, such as a repeated Dispose, do nothing.
            this._userSecurityStatusSet = false;
            Logger.Debug("Successfully restored security parameter in the drive.");
        }
    }
}
