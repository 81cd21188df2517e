/*
 * Holds the test-move profile for one device: cycle time, bipolar flag, ramp times, S-ramp
 * percentage, and run and jog reference speeds, raising a change notification whenever a value
 * changes. The constructor looks up the device's run and jog reference parameters first. It then
 * loads values from the device settings store, or uses defaults when there is none, and finally
 * clamps both references into the parameters' Minimum/Maximum range. The reference values are read
 * and written under Hz keys or RPM keys, depending on whether the unit symbol of parameter (1, 21)
 * contains "hz". When the device enters the Configuring state, the parameters are fetched again
 * and the clamp runs again against the new limits.
 */
namespace FenveZa.Setup.Controls.Scope.TestMoves
{
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using static FenveZa.Setup.Core;
    using FenveZa.Setup.Settings;
    using FenveZa.Setup.ViewModels;
    using System;

    public class ProfileSettings : PropertyChangedBase
    {
        /// <summary>
        /// Macro names given to Device.Parameter in GetDriveParameters; the parameters they return
        /// supply the Precision used for rounding and the Minimum/Maximum used by CheckReferences.
        /// </summary>
        private const string RunReferenceMacro = "PresetReference1";
        private const string JogReferenceMacro = "JogReference";

        /// <summary>
        /// Keys in the per-device settings store. The references have separate Hz and RPM keys, so
        /// a value saved while the drive used one unit is never read back as the other.
        /// </summary>
        private const string ProjectCycleTimeKey = "ProfileSettings.ProjectCycleTime";
        private const string BiPolarKey = "ProfileSettings.BiPolar";
        private const string AccelerationKey = "ProfileSettings.Acceleration";
        private const string DecelerationKey = "ProfileSettings.Deceleration";
        private const string RunReferenceRPMKey = "ProfileSettings.RunReferenceRPM";
        private const string JogReferenceRPMKey = "ProfileSettings.JogReferenceRPM";
        private const string RunReferenceHzKey = "ProfileSettings.RunReferenceHz";
        private const string JogReferenceHzKey = "ProfileSettings.JogReferenceHz";

        /// <summary>
        /// Fallbacks used when there is no settings store at all, or passed to ReadSetting as the
        /// default for a missing key. The Hz reference defaults apply when HasFrequencyReference is
        /// true, and the RPM defaults apply otherwise.
        /// </summary>
        private const double DefaultProjectCycleTime = 3.0;
        private const bool DefaultBiPolar = true;
        private const double DefaultRamps = 0.2;
        private const double DefaultRPMRunReference = 500;
        private const double DefaultHzRunReference = 5;
        private const double DefaultRPMJogReference = 300;
        private const double DefaultHzJogReference = 4;
        /// <summary>
        /// Also serves as the upper clamp in the SRampPercentage setter, so the S-ramp can never
        /// exceed 50.
        /// </summary>
        private const double DefaultSRampPercentage = 50.0;
        /// <summary>
        /// Lower bound for both ramp times. The setters raise anything smaller, including zero and
        /// negatives, to 0.1 s.
        /// </summary>
        private const double MinAccelTime = 0.1;

        protected NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        private double _profileCycleTime;
        private double _runReference;
        private double _jogReference;
        private double _sRampPercentage;
        private bool _biPolar;
        private double _secondsAccelToRef;
        private double _secondsDecelFromRef;
        private IParameter _runReferenceParameter;
        private IParameter _jogReferenceParameter;

        private readonly ISettingsProvider _settings;

        public IDevice Device { get; }

        public double ProfileCycleTime
        {
            get
            {
                return _profileCycleTime;
            }
            set
            {
                if (value.Equals(_profileCycleTime)) return;
                _profileCycleTime = value;
                OnPropertyChanged(nameof(ProfileCycleTime));
            }
        }

        public double RunReference
        {
            get
            {
                return _runReference;
            }
            // The value is rounded to the parameter's Precision with midpoints going away from
            // zero; for example, with Precision 1, 12.25 becomes 12.3. The equality test runs on
            // the unrounded input. If no parameter has been found, the write is dropped with a
            // warning and the old value (initially 0) stays, which is why GetDriveParameters must
            // run before LoadSettings.
            set
            {
                if (value.Equals(_runReference))
                {
                    return;
                }
                if (RunReferenceParameter != null)
                {
                    _runReference = Math.Round(value, RunReferenceParameter.Precision, MidpointRounding.AwayFromZero);
                    OnPropertyChanged(nameof(RunReference));
                }
                else
                {
                    Logger.Warn("GUARDED NULLREF - RunReferenceParameter was null (setter for ProfileSettings.RunReference)");
                }
            }
        }

        public IParameter RunReferenceParameter
        {
            get
            {
                return _runReferenceParameter;
            }
            // Only GetDriveParameters assigns this, so the value is refreshed at construction and
            // whenever the device enters Configuring.
            private set
            {
                if (Equals(value, _runReferenceParameter)) return;
                _runReferenceParameter = value;
                OnPropertyChanged(nameof(RunReferenceParameter));
            }
        }

        public IParameter JogReferenceParameter
        {
            get
            {
                return _jogReferenceParameter;
            }
            private set
            {
                if (Equals(value, _jogReferenceParameter)) return;
                _jogReferenceParameter = value;
                OnPropertyChanged(nameof(JogReferenceParameter));
            }
        }

        public double JogReference
        {
            get
            {
                return _jogReference;
            }
            // Follows the same rules as RunReference, using JogReferenceParameter for the
            // precision. The write is ignored and a warning logged when that parameter is missing.
            set
            {
                if (value.Equals(_jogReference))
                {
                    return;
                }
                if (JogReferenceParameter == null)
                {
                    Logger.Warn("GUARDED NULLREF - JogReferenceParameter was null (setter for ProfileSettings.JogReference)");
                    return;
                }
                _jogReference = Math.Round(
                    value,
                    JogReferenceParameter.Precision,
                    MidpointRounding.AwayFromZero);
                OnPropertyChanged(nameof(JogReference));
            }
        }

        public bool BiPolar
        {
            get { return _biPolar; }
            set
            {
                if (value == _biPolar) return;
                _biPolar = value;
                OnPropertyChanged(nameof(BiPolar));
            }
        }

        public double SRampPercentage
        {
            get { return _sRampPercentage; }
            // The value is clamped into 0..50 after the equality test; for example, 80 is stored
            // as 50 and -5 as 0.
            set
            {
                if (value.Equals(_sRampPercentage))
                {
                    return;
                }

                //Enforce limit.
                if (value < 0.0)
                {
                    value = 0.0;
                }
                else if (value > DefaultSRampPercentage)
                {
                    value = DefaultSRampPercentage;
                }

                _sRampPercentage = value;
                OnPropertyChanged(nameof(SRampPercentage));
            }
        }

        public double SecondsAccelToRef
        {
            get { return _secondsAccelToRef; }
            // The clamp runs before the equality test, so writing 0 when 0.1 is already stored
            // changes nothing and raises no notification.
            set
            {
                //Enforce positive value by limiting to a minimum value
                if (value < MinAccelTime)
                {
                    value = MinAccelTime;
                }

                if (value.Equals(_secondsAccelToRef))
                {
                    return;
                }
                _secondsAccelToRef = value;
                OnPropertyChanged(nameof(SecondsAccelToRef));
            }
        }

        public double SecondsDecelFromRef
        {
            get { return _secondsDecelFromRef; }
            set
            {
                //Enforce positive value by limiting to a minimum value
                if (value < MinAccelTime)
                {
                    value = MinAccelTime;
                }

                if (value.Equals(_secondsDecelFromRef))
                {
                    return;
                }

                _secondsDecelFromRef = value;
                OnPropertyChanged(nameof(SecondsDecelFromRef));
            }
        }

        /// <summary>
        /// The order matters here. Parameters must be fetched before LoadSettings so the reference
        /// setters can round, and CheckReferences runs last so the loaded values end up inside the
        /// parameter limits.
        /// </summary>
        public ProfileSettings(IDevice device)
        {
            Device = device;
            _settings = SettingsManager.GetDeviceSettings(Device);

            // On reconfiguration, only the parameters are refetched and the references clamped
            // again. Stored values are not reloaded, so existing references are kept but pulled
            // into the new Minimum/Maximum.
            Device.ConfigurationStateChanged += delegate (ConfigurationState state)
            {
                if (state == ConfigurationState.Configuring)
                {
                    GetDriveParameters();
                    CheckReferences();
                }
            };

            GetDriveParameters();
            LoadSettings();

            CheckReferences();
        }

        /// <summary>
        /// Rereads the settings store and clamps again, but does not refetch the reference
        /// parameters.
        /// </summary>
        public void ReloadSettings()
        {
            // Don't ReloadSettings those fields which need to remain the same across comports
            LoadSettings();
            CheckReferences();
        }

        /// <summary>
        /// True only when parameter (1, 21) exists and its unit symbol contains "hz" in any letter
        /// case; for example, "Hz" gives true and "rpm" gives false. A missing device, parameter or
        /// symbol gives false, which selects the RPM keys and defaults.
        /// </summary>
        private bool HasFrequencyReference
        {
            get
            {
                // Lets work out if we have a frequency reference, so we can use Hz settings etc.
                IParameter speedReference0 = Device?.Parameter(1, 21);
                var hasFrequencyReference = false;
                if (speedReference0 != null)
                {
                    if (speedReference0.UnitSymbol != null)
                    {
                        hasFrequencyReference = speedReference0.UnitSymbol.ToLower().Contains("hz");
                    }
                }
                return hasFrequencyReference;
            }
        }

        /// <summary>
        /// Every value goes through its property setter, so references are rounded and ramp times
        /// floored here, but the references are not range-clamped. Callers follow this with
        /// CheckReferences.
        /// </summary>
        public void LoadSettings()
        {
            if (Device == null)
            {
                return;
            }
            // Without a settings store the defaults are applied directly, with the unit chosen the
            // same way as on the read path.
            if (_settings == null)
            {
                ProfileCycleTime = DefaultProjectCycleTime;
                BiPolar = DefaultBiPolar;
                SecondsAccelToRef = DefaultRamps;
                SecondsDecelFromRef = DefaultRamps;
                if (HasFrequencyReference)
                {
                    RunReference = DefaultHzRunReference;
                    JogReference = DefaultHzJogReference;
                }
                else
                {
                    RunReference = DefaultRPMRunReference;
                    JogReference = DefaultRPMJogReference;
                }
                return;
            }
            ProfileCycleTime = _settings.ReadSetting<double>(ProjectCycleTimeKey, DefaultProjectCycleTime);

            BiPolar = _settings.ReadSetting<bool>(BiPolarKey, DefaultBiPolar);
            SecondsAccelToRef = _settings.ReadSetting<double>(AccelerationKey, DefaultRamps);
            SecondsDecelFromRef = _settings.ReadSetting<double>(DecelerationKey, DefaultRamps);
            if (HasFrequencyReference)
            {
                RunReference = _settings.ReadSetting<double>(RunReferenceHzKey, DefaultHzRunReference);
                JogReference = _settings.ReadSetting<double>(JogReferenceHzKey, DefaultHzJogReference);
            }
            else
            {
                RunReference = _settings.ReadSetting<double>(RunReferenceRPMKey, DefaultRPMRunReference);
                JogReference = _settings.ReadSetting<double>(JogReferenceRPMKey, DefaultRPMJogReference);
            }
        }

        /// <summary>
        /// Does nothing without a device or settings store. HasFrequencyReference is evaluated
        /// again at save time, so if the reference unit changed since loading, the values go under
        /// the other unit's keys.
        /// </summary>
        internal void SaveSettings()
        {
            if (Device == null || _settings == null)
            {
                return;
            }
            _settings.WriteSetting(ProjectCycleTimeKey, ProfileCycleTime);

            _settings.WriteSetting(BiPolarKey, BiPolar);
            _settings.WriteSetting(AccelerationKey, SecondsAccelToRef);
            _settings.WriteSetting(DecelerationKey, SecondsDecelFromRef);
            if (HasFrequencyReference)
            {
                _settings.WriteSetting(RunReferenceHzKey, RunReference);
                _settings.WriteSetting(JogReferenceHzKey, JogReference);
            }
            else
            {
                _settings.WriteSetting(RunReferenceRPMKey, RunReference);
                _settings.WriteSetting(JogReferenceRPMKey, JogReference);
            }
        }

        /// <summary>
        /// Either parameter is null when the device lacks that macro; from then on, the matching
        /// reference setter ignores writes.
        /// </summary>
        private void GetDriveParameters()
        {
            RunReferenceParameter = Device?.Parameter(RunReferenceMacro);
            JogReferenceParameter = Device?.Parameter(JogReferenceMacro);
        }

        /// <summary>
        /// Clamps each reference whose parameter is present; for example, with a Maximum of 1500, a
        /// RunReference of 3000 becomes 1500. The assignment goes through the setter, so the
        /// clamped value is also rounded to Precision.
        /// </summary>
        private void CheckReferences()
        {
            if (RunReferenceParameter != null)
            {
                if (RunReference > RunReferenceParameter.Maximum)
                {
                    RunReference = RunReferenceParameter.Maximum;
                }
                else if (RunReference < RunReferenceParameter.Minimum)
                {
                    RunReference = RunReferenceParameter.Minimum;
                }
            }

            if (JogReferenceParameter != null)
            {
                if (JogReference > JogReferenceParameter.Maximum)
                {
                    JogReference = JogReferenceParameter.Maximum;
                }
                else if (JogReference < JogReferenceParameter.Minimum)
                {
                    JogReference = JogReferenceParameter.Minimum;
                }
            }
        }
    }
}
