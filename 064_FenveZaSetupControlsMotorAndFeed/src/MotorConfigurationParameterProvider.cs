/*
 * Holds the motor configuration parameters of a drive on top of the nameplate-tracked base.
 * Setting MotorType clears the tracked parameters, builds a motor alias for the device and type,
 * picks the open-loop control mode parameter and raises change notifications. Those notifications
 * make views re-read the summary, advanced and autotune lists, which are resolved by name through
 * the alias on each read. The constructor picks the first motor type from the drive mode.
 * CreateNewCustomMotorForCurrentDrive packs the current parameter values, optional thermistor
 * settings and the feedback source into a mechanical device builder and returns the built custom
 * motor. It returns null when the build fails or there is no device.
 */
using FenveZa.Common.Logging.Utilities;
using FenveZa.Devices;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Common.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Setup.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ITrackedParameter = FenveZa.Setup.Parameters.ITrackedParameter;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    public class MotorConfigurationParameterProvider : Setup.Controls.MotorAndFeedback.EncoderNameplateTrackedParameterProviderBase
    {
        private MotorAlias _motorAlias;
        private MechanicalDeviceType _motorType;
        private ITrackedParameter _openLoopControlModeParameter;

        public ITrackedParameter OpenLoopControlModeParameter
        {
            get => _openLoopControlModeParameter;
            private set
            {
                if (object.Equals(value, _openLoopControlModeParameter))
                {
                    return;
                }
                _openLoopControlModeParameter = value;
                OnPropertyChanged(nameof(OpenLoopControlModeParameter));
            }
        }

        /// <summary>
        /// These three lists read _motorAlias, which is assigned only in the MotorType setter, and
        /// they are rebuilt on every read.
        /// </summary>
        public IEnumerable<ITrackedParameter> SummaryParameters => GetTrackedParameters(_motorAlias.GetSummaryParameters());
        public IEnumerable<ITrackedParameter> AdvancedParameters => GetTrackedParameters(_motorAlias.GetAdvancedParameters());
        public IEnumerable<ITrackedParameter> AutotuneParameters => GetTrackedParameters(_motorAlias.GetAutotuneParameters());

        public MechanicalDeviceType MotorType
        {
            get => _motorType;
            set
            {
                // None is ignored, so the previous type, alias and parameters stay in place.
                if (value != MechanicalDeviceType.None)
                {
                    // The setter clears even when the new type equals the current one, so callers
                    // compare before assigning to avoid losing the tracked parameters.
                    ClearParameters();

                    _motorType = value;
                    _motorAlias = MotorAliasFactory.CreateMotorAlias(Device as IDrive, _motorType);

                    bool isCommanderDrive = Models.DriveProductGroupAdvice.IsCommanderDrive(Device.Classifier);

                    // Commander drives expose the open-loop mode under the name "ControlMode";
                    // other drives use "OpenLoopControlMode".
                    OpenLoopControlModeParameter = GetTrackedParameter((isCommanderDrive) ? "ControlMode" : "OpenLoopControlMode");

                    OnPropertyChanged(nameof(SummaryParameters));
                    OnPropertyChanged(nameof(AdvancedParameters));
                    OnPropertyChanged(nameof(AutotuneParameters));

                    // IsPmServo is derived from MotorType, so it needs its own notification.
                    OnPropertyChanged(nameof(IsPmServo));
                }
            }
        }

        public bool IsPmServo => MotorType == MechanicalDeviceType.PMServoMotors;

        /// <summary>
        /// These names only filter which parameters go into a generated model name; the output
        /// order follows GetParameters, not this array.
        /// </summary>
        protected string[] CoreMotorParameterNames { get; } = { "RatedVoltage", "RatedCurrent", "NumberOfMotorPoles", "RatedFrequency" };

        public MotorConfigurationParameterProvider(IDevice device) : base(device)
        {
            SetMotorTypeForMode();
        }

        /// <summary>
        /// Sets the motor type to match the drive mode: asynchronous for the asynchronous modes, otherwise a permanent magnet type (servo by default).
        /// </summary>
        private void SetMotorTypeForMode()
        {
            // Mode values are compared as integers across the two enum types. Asynchronous and
            // open-loop modes force an asynchronous motor. Any other mode keeps a current
            // permanent magnet or hybrid type and otherwise switches to a PM servo. The inequality
            // checks avoid a needless clear through the setter.
            if ((int)Device.Mode.Value == (int)DriveModes.Asynchronous || (int)Device.Mode.Value == (int)DriveModes.OpenLoop)
            {
                if (MotorType != MechanicalDeviceType.AsynchronousMotors)
                {
                    MotorType = MechanicalDeviceType.AsynchronousMotors;
                }
            }
            else if (!_servoTypes.Contains(MotorType))
            {
                MotorType = MechanicalDeviceType.PMServoMotors;
            }
        }

        /// <summary>
        /// Motor types accepted without change when the drive is not in an asynchronous or
        /// open-loop mode.
        /// </summary>
        private static readonly List<MechanicalDeviceType> _servoTypes = new List<MechanicalDeviceType>()
            {
                MechanicalDeviceType.PMServoMotors,
                MechanicalDeviceType.PMProcessMotors,
                MechanicalDeviceType.HybridProcessMotors
            };

        public virtual IMotor CreateNewCustomMotorForCurrentDrive(string manufacturerName, string modelName, FeedbackSource feedbackSourceEnum, ThermistorConfiguration.Models.ThermistorInterfaceType thermistorType, IEnumerable<IParameter> thermistorParameters)
        {
            // A null model name is replaced by one generated from the core parameter values, and a
            // null manufacturer becomes an empty string.
            var mechDeviceBuilder = new MechanicalDeviceBuilder(MotorType, true)
            {
                Model = modelName ?? GenerateDefaultModelNameFromParameterValues(),
                Manufacturer = manufacturerName ?? string.Empty
            };

            // Copied into a new list so thermistor parameters can be appended without touching the
            // provider's own collection.
            List<IParameter> pars = new List<IParameter>(GetParameters());

            if (thermistorParameters != null)
            {
                pars.AddRange(thermistorParameters);
                // The interface type is stored as its integer enum value, and only when thermistor
                // parameters are supplied.
                string thermistorInterfaceTypeName = "ThermistorInterfaceType";
                string thermistorInterfaceTypeValue = ((int)thermistorType).ToString();
                var thermItem = MechanicalDeviceItem.CreateNumericItem(thermistorInterfaceTypeName, thermistorInterfaceTypeName, thermistorInterfaceTypeValue);
                mechDeviceBuilder.Items.Add(thermistorInterfaceTypeName, thermItem);
            }

            foreach (IParameter par in pars)
            {
                // The first parameter with a given name wins, so drive parameters take precedence
                // over same-named thermistor parameters added after them. The check also keeps Add
                // from meeting a repeated key.
                if (!mechDeviceBuilder.Items.ContainsKey(par.Name))
                {
                    // Invariant culture keeps the decimal point as '.' whatever the user's locale.
                    var item = MechanicalDeviceItem.CreateParameterItem(par.Name, par.Name, par.Value.AsDecimal.ToString(CultureInfo.InvariantCulture));
                    mechDeviceBuilder.Items.Add(item.ParameterName, item);
                }
            }

            // The feedback source is stored as the name of its enum member, added after all
            // parameter items.
            mechDeviceBuilder.Items.Add
                (
                Models.PositionInterfaceModel.MotorFeedbackSourceKey,
                MechanicalDeviceItem.CreateStringItem
                (
                    Models.PositionInterfaceModel.MotorFeedbackSourceKey,
                    Models.PositionInterfaceModel.MotorFeedbackSourceKey,
                    System.Enum.GetName(typeof(FeedbackSource), feedbackSourceEnum)
                    )
                );
            
            ICustomMotor customMotor = null;

            if (Device != null)
            {
                // A failing build is logged as a warning and gives a null motor instead of an
                // exception to the caller.
                try
                {
                    customMotor = (ICustomMotor)mechDeviceBuilder.Build(Device);
                }
                catch(Exception e)
                {
                    Log.Warn(e, "Database builder exception");
                    customMotor = null;              
                }

                if (customMotor != null)
                {
                    // Only a successfully built motor gets the localized Custom series.
                    customMotor.Series = Properties.Resources.Custom;
                }
            }

            return customMotor;
        }

        public virtual string GenerateDefaultModelNameFromParameterValues()
        {
            var sb = new StringBuilder();

            // Each core parameter adds a space, its value and its unit symbol, so the result
            // begins with a space. A non-mnemonic NumberOfMotorPoles value is doubled, so a stored
            // 3 is shown as 6. Mnemonic parameters show their caption and are not doubled.
            foreach (IParameter mp in GetParameters().Where(mp => CoreMotorParameterNames.Contains(mp.Name)))
            {
                string valueString = mp.Mnemonic ? mp.MnemonicCaption : mp.Value.ToString(mp);

                if (mp.Name == "NumberOfMotorPoles" && !mp.Mnemonic)
                {
                    valueString = (mp.Value.AsInt * 2).ToString();
                }

                sb.Append(" " + valueString + mp.UnitSymbol);
            }

            return sb.ToString();
        }
    }
}
