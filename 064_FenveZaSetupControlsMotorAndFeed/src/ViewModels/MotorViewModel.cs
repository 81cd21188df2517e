using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.DeviceSupport;
using FenveZa.Mechanical.Motors;
using FenveZa.Common.Extensions;
using System.Text;
using System;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ViewModels
{
    /// <summary>
    /// Provides a view model to a motor view.
    /// </summary>
    public class MotorViewModel : EntityViewModel
    {
        #region private Fields

        private const string NinetyDegrees = "(90deg)";
        private string _poles;
        private string _speed;
        private string _voltage;
        private string _currentNominal;
        private string _powerFactor;
        private string _frequency;
        private string _connectorType;
        private string _outputShaft;
        private string _feedbackDevice;
        private string _thermistor;
        private int _brake;
        /// <summary>
        /// This is the zero-based index within Model of the character used as the comms letter for
        /// FM series nameplates.
        /// </summary>
        private const int MiscCharPosition = 4;
        private const int DefaultBrakeValue = 0;
        private string _string;
        private string _connectorText;

        #endregion

        /// <summary>
        /// Gets the poles of the motor.
        /// </summary>
        public string Poles
        {
            get
            {
                // Motors with zero poles show an empty string instead of "0 poles", and the text
                // is cached after the first read.
                return _poles ?? (_poles = Motor?.Poles == 0 ? string.Empty : string.Format("{0} poles", Motor?.Poles ?? 0));
            }
        }

        /// <summary>
        /// Gets the speed of the motor.
        /// </summary>
        public string Speed
        {
            get
            {
                // The formatted strings are cached on first use and are not refreshed if the motor
                // changes later; these getters assume Motor is not null.
                return _speed ?? (_speed = string.Format("{0:0}rpm", Motor.Speed));
            }
        }

        /// <summary>
        /// Gets the voltage of the motor.
        /// </summary>
        public string Voltage
        {
            get
            {
                return _voltage ?? (_voltage = string.Format("{0}V", Motor.Voltage));
            }
        }

        /// <summary>
        /// Gets the nominal current of the motor.
        /// </summary>
        public string CurrentNominal
        {
            get
            {
                return _currentNominal ?? (_currentNominal = string.Format("{0:0.###}A", Motor.CurrentNominal));
            }
        }

        /// <summary>
        /// Gets the nominal power factor of the motor.
        /// </summary>
        public string PowerFactor
        {
            get
            {
                return _powerFactor ?? (_powerFactor = MotorPowerFactor.HasValue ? string.Format("{0} PF", MotorPowerFactor) : string.Empty);
            }
        }

        /// <summary>
        /// PowerFactor is read through reflection because it is not part of IMotor; motor types
        /// without that property give null and an empty string.
        /// </summary>
        private decimal? MotorPowerFactor => Motor?.GetType().GetProperty("PowerFactor")?.GetValue(Motor, null) as decimal?;

        /// <summary>
        /// Gets the nominal frequency of the motor.
        /// </summary>
        public string Frequency
        {
            get
            {
                return _frequency ?? (_frequency = MotorFrequency.HasValue ? string.Format("{0} Hz", MotorFrequency) : string.Empty);
            }
        }

        private decimal? MotorFrequency => Motor?.GetType().GetProperty("Frequency")?.GetValue(Motor, null) as decimal?;

        /// <summary>
        /// Gets the motor.
        /// </summary>
        public IMotor Motor
        {
            get { return Entity as IMotor; }
        }

        /// <summary>
        /// Gets the nameplate of motors which have been uploaded.
        /// </summary>
        public string Nameplate
        {
            get
            {
                return GetMotorNameplate();
            }
        }

        /// <summary>
        /// Gets a value determining if the motor model is unappended or undecorated with additional options.
        /// </summary>
        public bool IsReducedMotorModel
        {
            get
            {
                // The motor counts as reduced when it has the default brake and when connector and
                // shaft, and feedback and thermistor, are pairwise equal; with the constructor
                // defaults all four are empty strings, so the check is true.
                return _brake == DefaultBrakeValue && _connectorType == _outputShaft && _feedbackDevice == _thermistor;
            }
        }

        private string _displayNameplate;

        /// <summary>
        /// Gets the displayed nameplate of the motor displayed in the view model.
        /// </summary>
        public string DisplayNameplate
        {
            get
            {
                if (Motor == null)
                {
                    return string.Empty;
                }
                // New motors keep an empty display nameplate until one is set, so the header shows
                // only the prefix.
                if (_displayNameplate == string.Empty || _displayNameplate == null)
                {
                    if (!Motor.IsNew)
                    {
                        _displayNameplate = GetMotorNameplate();
                    }
                }
                return _displayNameplate;
            }
            set
            {
                if (value == _displayNameplate) { return; }

                _displayNameplate = value;
                // The header text is built from DisplayNameplate, so it must be notified together
                // with it.
                OnPropertyChanged(nameof(DisplayNameplate));
                OnPropertyChanged(nameof(NameplateDisplayString));
            }
        }
        public string NameplateDisplayString
        {
            get
            {
                return GenerateMotorHeader();
            }
        }

        private string GenerateMotorHeader()
        {
            if (DisplayNameplate == string.Empty || DisplayNameplate == null)
            {
                return Properties.Resources.MotorDisplayStringPrefix;
            }
            else
            {
                return Properties.Resources.MotorDisplayStringPrefix + ": " + DisplayNameplate;
            }
        }

        private string GetMotorNameplate()
        {
            if (Motor != null && Motor.IsCustom)
            {
                return Manufacturer;
            }
            if (Motor == null)
            {
                return string.Empty;
            }
            if (Motor.Type != MechanicalDeviceType.PMServoMotors)
            {
                return Model;
            }
            // Frame sizes with fewer than three digits get a single leading zero, so 55 becomes
            // "055", while 5 becomes only "05".
            string frame = FrameSize.ToString().Length >= 3 ? FrameSize.ToString() : "0" + FrameSize.ToString();
            string voltageDenotation = Motor.Voltage == 220 ? "E" : "U";
            // For FM series the comms letter is taken from the model's fifth character, so the
            // model must be at least five characters long; other series use 'D'.
            char commsDenotation = Motor.Series == "FM" ? Motor.Model.ElementAt(MiscCharPosition) : 'D';
            // Only an empty length falls back to "A"; a null length stays null and adds nothing to
            // the format.
            string length = Length?.Length < 1 ? "A" : Length;
            // The speed is written in hundreds of rpm, rounded down, so 3000rpm becomes "30" and
            // 1550rpm becomes "15".
            string speed = RatedSpeed == null ? "" : ((int)RatedSpeed / 100).ToString();
            // For example, frame 55 at 220V with 'D', length "B", 3000rpm and brake 0 gives
            // "055EDB300" followed by the option codes.
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}", frame, voltageDenotation, commsDenotation, length, speed, Brake, ConnectorType, OutputShaft, FeedbackDevice, Thermistor);
        }

        /// <summary>
        /// Gets the frame size of the motor.
        /// </summary>
        public int? FrameSize
        {
            get
            {
                return Motor?.FrameSize;
            }
        }

        /// <summary>
        /// Gets the length of the motor.
        /// </summary>
        public string Length
        {
            get
            {
                return Motor?.Length;
            }
        }

        /// <summary>
        /// Gets the speed of the motor.
        /// </summary>
        public decimal? RatedSpeed
        {
            get
            {
                return Motor?.Speed;
            }
        }

        /// <summary>
        /// Gets the brake flag
        /// </summary>
        public int Brake
        {
            get
            {
                return _brake;
            }
        }

        /// <summary>
        /// Gets the connector type.
        /// </summary>
        public string ConnectorType
        {
            get
            {
                return _connectorType;
            }
        }

        /// <summary>
        /// Gets the output shaft.
        /// </summary>
        public string OutputShaft
        {
            get
            {
                return _outputShaft;
            }
        }

        /// <summary>
        /// Gets the feedback device.
        /// </summary>
        public string FeedbackDevice
        {
            get
            {
                return _feedbackDevice;
            }
        }

        /// <summary>
        /// Gets the thermistor.
        /// </summary>
        public string Thermistor
        {
            get
            {
                return _thermistor;
            }
        }

        /// <summary>
        /// Gets the model of the motor.
        /// </summary>
        public string Model
        {
            get
            {
                return Motor?.Model;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorViewModel"/> class.
        /// </summary>
        /// <param name="motor"> The motor that backs this viewmodel. </param>
        /// <param name="addCommand"> Optional command used to indicate that a motor is being added. </param>
        /// <param name="removeCommand"> Optional command used to indicate that a motor is being removed. </param>
        /// <param name="brake"> Whether the motor has a brake. </param>
        /// <param name="connectorType"> The ConnectorType of the motor. </param>
        /// <param name="outputShaft"> The Outputshaft of the motor. </param>
        /// <param name="feedbackDevice"> The Feedback of the motor. </param>
        /// <param name="thermistor"> The Thermistor of the motor. </param>
        public MotorViewModel(IMotor motor, ICommand addCommand = null, ICommand removeCommand = null, int brake = 0, string connectorType = "", string outputShaft = "", string feedbackDevice = "", string thermistor = "")
            : base(motor, addCommand, removeCommand)
        {
            _brake = brake;
            _connectorType = connectorType;
            _outputShaft = outputShaft;
            _feedbackDevice = feedbackDevice;
            _thermistor = thermistor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorViewModel"/> class.
        /// </summary>
        public MotorViewModel() : base(null, null, null) { }
        
        /// <summary>
        /// Returns a string representation of the current object.
        /// </summary>
        public override string ToString()
        {
            // Once built, the description is cached in _string and is not rebuilt when the options
            // change.
            return _string ?? GetDescription();
        }

        /// <summary>
        /// Gets a description of the motor.
        /// </summary>
        public string Description
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Gets the display text of the ConnectorType.
        /// </summary>
        public string ConnectorText
        {
            get
            {
                return _connectorText ?? UpdateConnectorText();
            }
        }      

        private string UpdateConnectorText()
        {
            var connectorTexts = new Dictionary<string, string>
            {
                {"S", Properties.Resources.ConnectorSingleCable},
                {"T", "YTEC"},
                {"B", string.Format(Properties.Resources.ConnectorPowerSignal, NinetyDegrees)},
                {"D", $"{Properties.Resources.ConnectorSingleCable} {NinetyDegrees}"},
                {"J", string.Format(Properties.Resources.ConnectorPowerSignal, NinetyDegrees)},
                {"C", string.Format(Properties.Resources.ConnectorPowerSignal, NinetyDegrees)},
                {"E", $"{Properties.Resources.ConnectorSingleCable} {NinetyDegrees}"},
                {"H", Properties.Resources.ConnectorHybridBox},
                {"X", Properties.Resources.Custom},
                {"V", string.Format(Properties.Resources.ConnectorPowerSignal, Properties.Resources.ConnectorVertical)},
                {"N", string.Format(Properties.Resources.ConnectorPowerDegSignalVertical, NinetyDegrees)},
                {"M", string.Format(Properties.Resources.ConnectorPowerSignal, Properties.Resources.ConnectorVertical)},
            };

            // Determines if the connectorType code has a definition.
            connectorTexts.TryGetValue(ConnectorType, out var cxText);
            _connectorText = cxText;
            return cxText;
        }

        private string GetDescription()
        {
            // Only this manufacturer gets the detailed comma-separated option description; all
            // other motors get a short space-separated summary.
            if (Manufacturer == "CT Dynamics")
            {
                var outputText = new Dictionary<string, string>
                {
                    {"A", "Key" },
                    {"F", "Key and Half Key" },
                    {"B", "Plain Shaft" }
                };

                var tempText = new Dictionary<string, string>
                {
                    { "A", "DIN44082" },
                    { "C", "KTY84.130" }
                };

                var descriptionComponents = new List<string>
                {
                    Manufacturer, Nameplate, Poles, Voltage, Speed, CurrentNominal
                };

                if (Brake == 0)
                {
                    descriptionComponents.Add("No Brake");
                }
                else if (Brake > 0)
                {
                    descriptionComponents.Add("Braked");
                }

                // The connector text is added when the connector type has a display text.
                if (!string.IsNullOrEmpty(ConnectorType) && !string.IsNullOrEmpty(ConnectorText))
                {
                    descriptionComponents.Add(ConnectorText);
                }

                if (!string.IsNullOrEmpty(OutputShaft) && outputText.Keys.Contains(OutputShaft))
                {
                    descriptionComponents.Add(outputText[OutputShaft]);
                }

                var feedbackDescription = PopulateDeviceFeedbackDescription();
                if (!string.IsNullOrEmpty(feedbackDescription))
                {
                    descriptionComponents.Add(feedbackDescription);
                }

                if (!string.IsNullOrEmpty(Thermistor) && tempText.Keys.Contains(Thermistor))
                {
                    descriptionComponents.Add(tempText[Thermistor]);
                }
                var descriptionString = new StringBuilder();
                foreach (var component in descriptionComponents)
                {
                    descriptionString.Append(component);
                    // Components are compared by value, so an earlier component equal to the last
                    // one also gets no separator after it, for example when two values are both
                    // empty.
                    if (descriptionComponents.Last() != component)
                    {
                        descriptionString.Append(", ");
                    }
                }
                _string = descriptionString.ToString();
            }
            else
            {
                // Empty power factor or frequency text still adds a separator, which can leave
                // trailing spaces.
                _string = string.Join(" ", new[] { ManufacturerAndModel, Poles, Voltage, Speed, CurrentNominal, PowerFactor, Frequency });
            }
            return _string;
        }

        private string PopulateDeviceFeedbackDescription()
        {
            var comp = new List<string>();
            var motorFeedback = DeviceSupportProvider.MechanicalDeviceProvider.AllFeedback
                .FirstOrDefault(f => f is IEncoderMotorFeedback c && c.Codes.Contains(FeedbackDevice)) as IEncoderMotorFeedback;
            if (motorFeedback == null)
            {
                return string.Empty;
            }
            if (motorFeedback.CommsBits != null)
            {
                comp.Add(motorFeedback.Manufacturer);
                comp.Add(motorFeedback.Model);
                comp.Add(motorFeedback.Protocol);
                // Feedback with a comms bit count is shown in full, for example "... 23-bit";
                // other feedback is shown by model only.
                comp.Add(motorFeedback.CommsBits.Value + "-bit");
            }
            else
            {
                comp.Add(motorFeedback.Model);
            }

            var returnString = new StringBuilder();
            foreach (var item in comp)
            {
                returnString.Append(item);
                // Items are compared by value, so an earlier item equal to the last one also gets
                // no space after it.
                if (item != comp.Last())
                {
                    returnString.Append(" ");
                }
            }
            return returnString.ToString();
        }
    }
}
