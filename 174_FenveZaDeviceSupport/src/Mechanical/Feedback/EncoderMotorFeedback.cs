using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenveZa.DeviceSupport.Mechanical.DataConverters;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using NLog;
using CommonExtensions = FenveZa.Common.Extensions;
using DataConverters = FenveZa.DeviceSupport.Mechanical.DataConverters;

namespace FenveZa.DeviceSupport.Mechanical.Feedback
{
    /// <summary>
    /// The Encoder Motor Feedback class.
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Mechanical.Feedback.MotorFeedback" />
    /// <seealso cref="FenveZa.Mechanical.Feedback.IEncoderMotorFeedback" />
    public class EncoderMotorFeedback : MotorFeedback, IEncoderMotorFeedback
    {
        //=================================================
        #region Properties

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public override MechanicalDeviceType Type => MechanicalDeviceType.PositionFeedback;

        /// <summary>
        /// Gets or sets the codes.
        /// </summary>
        /// <value>
        /// The codes.
        /// </value>
        public IEnumerable<string> Codes
        {
            // When no "CTD Position Feedback Codes" entry exists, this returns a new empty
            // collection and never null. Items added to that empty collection are not stored.
            get => this.TryFindEntryItemByName("CTD Position Feedback Codes", out MechanicalDeviceStringCollectionItem codes) ? codes : new MechanicalDeviceStringCollectionItem(Enumerable.Empty<string>());
            set
            {
                // The notification is raised only when AddStringCollectionItem returns true, so a
                // setter call that reports no change raises nothing.
                if (this.AddStringCollectionItem("CTD Position Feedback Codes", string.Empty, value))
                {
                    this.OnPropertyChanged(nameof(Codes));
                }
            }
        }

        /// <summary>
        /// Gets or sets the protocol.
        /// </summary>
        /// <value>
        /// The protocol.
        /// </value>
        public string Protocol
        {
            // A missing "Protocol" entry reads as an empty string rather than null.
            get => this.TryFindEntryItemByName("Protocol", out MechanicalDeviceInfoStringItem protocol) ? protocol.Value : string.Empty;
            set
            {
                if (this.AddStringItem("Protocol", string.Empty, value))
                {
                    this.OnPropertyChanged(nameof(Protocol));
                }
            }
        }

        /// <summary>
        /// Gets the type of the encoder.
        /// </summary>
        /// <value>
        /// The type of the encoder.
        /// </value>
        public EncoderType EncoderType
        {
            // Unlike EncoderTypeIndex, this getter looks up "Device Type" without a Try call and
            // reads .Value directly. It therefore depends on that entry already existing.
            get => EncoderTypeDataConverter.EncoderTypeFromString(this.FindEntryItemByName<MechanicalDeviceInfoStringItem>("Device Type").Value);
            set
            {
                // EncoderType and EncoderTypeIndex share the "Device Type" entry, so a change
                // through either setter raises notifications for both.
                if (this.AddStringItem("Device Type", string.Empty, EncoderTypeDataConverter.FromDeviceToBaseString((int)value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(EncoderType));
                    this.OnPropertyChanged(nameof(EncoderTypeIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets an index of the type of the encoder.
        /// </summary>
        /// <value>
        /// An index of the type of the encoder.
        /// </value>
        public int? EncoderTypeIndex
        {
            // The stored text is turned into an index using the current Classifier and
            // PositionInterface. Changing either of those can change the index read back from the
            // same stored string.
            get => this.TryFindEntryItemByName("Device Type", out MechanicalDeviceInfoStringItem item)
                ? EncoderTypeDataConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                // Writes the same "Device Type" entry as the EncoderType setter. A null index is
                // passed to the converter as it is.
                if (this.AddStringItem("Device Type", string.Empty, EncoderTypeDataConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(EncoderType));
                    this.OnPropertyChanged(nameof(EncoderTypeIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets an index of the supply voltage.
        /// </summary>
        /// <value>
        /// An index of the supply voltage.
        /// </value>
        public int? SupplyVoltageIndex
        {
            // The entry is missing when the getter returns null, and the converter may also
            // produce null from the stored text.
            get => this.TryFindEntryItemByName("Supply Voltage", out MechanicalDeviceInfoStringItem item)
                ? SupplyVoltageDataConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.AddStringItem("Supply Voltage", string.Empty, SupplyVoltageDataConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(SupplyVoltageIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether auto configuration is used to automatically calculate things like number of motor poles and un-saturated inductance.
        /// </summary>
        /// <value>
        /// <c>true</c> if [automatic configuration]; otherwise, <c>false</c>.
        /// </value>
        public bool? AutoConfiguration
        {
            // Any stored value greater than zero reads as true. A missing entry reads as null, not
            // false.
            get => this.TryFindEntryItemByName("AutoConfiguration", out MechanicalDeviceParameterItem autoConfig)
                ? autoConfig.Value > 0
                : null;
            set
            {
                // Both null and false are stored as 0, so setting null reads back as false rather
                // than null.
                if (this.AddParameterItem("AutoConfiguration", "AutoConfigSelect", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(AutoConfiguration));
                }
            }
        }

        /// <summary>
        /// Gets or sets the comms bits.
        /// </summary>
        /// <value>
        /// The comms bits.
        /// </value>
        public decimal? CommsBits
        {
            get => this.TryFindEntryItemByName("CommsBits", out MechanicalDeviceParameterItem commsBits)
                ? commsBits.Value
                : null;
            set
            {
                if (this.AddParameterItem("CommsBits", "CommsBits", value))
                {
                    this.OnPropertyChanged(nameof(CommsBits));
                }
            }
        }

        /// <summary>
        /// Gets or sets an index of the communications baud rate.
        /// </summary>
        /// <value>
        /// An index of the communications baud rate.
        /// </value>
        public int? CommsBaudRateIndex
        {
            get => this.TryFindEntryItemByName("Baud Rate", out MechanicalDeviceInfoStringItem item)
                ? BaudRateDataConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.AddStringItem("Baud Rate", string.Empty, BaudRateDataConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(CommsBaudRateIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets the terminations.
        /// </summary>
        /// <value>
        /// The terminations.
        /// </value>
        public decimal? TerminationSelect
        {
            get => this.TryFindEntryItemByName("TerminationSelect", out MechanicalDeviceParameterItem termSelect)
                ? termSelect.Value
                : null;
            set
            {
                // This is the only parameter item added here with an empty second argument.
                if (this.AddParameterItem("TerminationSelect", "", value))
                {
                    this.OnPropertyChanged(nameof(TerminationSelect));
                }
            }
        }

        /// <summary>
        /// Gets or sets the resolver poles.
        /// </summary>
        /// <value>
        /// The resolver poles.
        /// </value>
        public int? ResolverPoles
        {
            // The entry holds the total pole count and the property exposes pole pairs. The setter
            // converts back, so setting 4 pole pairs should store 8 total poles.
            get => this.TryFindEntryItemByName("Resolver Poles", out MechanicalDeviceParameterItem poles)
                ? PolesConverter.ConvertToDevicePolesPairs((int)poles.Value)
                : null;
            set
            {
                // The pole-pair value is turned back into total poles before it is stored.
                if (this.AddParameterItem("Resolver Poles", "ResolverPoles", PolesConverter.RevertPolePairsToTotalPoles(value)))
                {
                    this.OnPropertyChanged(nameof(ResolverPoles));
                }
            }
        }

        /// <summary>
        /// Gets or sets the resolver excitation.
        /// </summary>
        /// <value>
        /// The resolver excitation.
        /// </value>
        public int? ResolverExcitationIndex
        {
            get => this.TryFindEntryItemByName("Resolver Excitation", out MechanicalDeviceInfoStringItem item)
                ? ResolverExcitationDataConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.AddStringItem("Resolver Excitation", string.Empty, ResolverExcitationDataConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(ResolverExcitationIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotary turn bits.
        /// </summary>
        /// <value>
        /// The rotary turn bits.
        /// </value>
        public int? RotaryTurnBits
        {
            // The stored numeric value is cast to int, so any fractional part is dropped.
            get => this.TryFindEntryItemByName("RotaryTurnsBits", out MechanicalDeviceInfoNumericItem item)
                ? (int?)item.Value
                : null;
            // Unlike the other setters, this one raises no change notification, whatever the add
            // returns.
            set => this.AddNumericItem("RotaryTurnsBits", value);
        }

        /// <summary>
        /// Gets or sets the lines per revolution.
        /// </summary>
        /// <value>
        /// The lines per revolution.
        /// </value>
        public int? LinesPerRevolution
        {
            // The entry name "LinesperRevolution" has a lowercase "p", so lookups must use exactly
            // this spelling.
            get => this.TryFindEntryItemByName("LinesperRevolution", out MechanicalDeviceParameterItem lines)
                ? (int)lines.Value
                : null;
            set
            {
                if (this.AddParameterItem("LinesperRevolution", "RotaryLinesPerRev", value))
                {
                    this.OnPropertyChanged(nameof(LinesPerRevolution));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a linear motor.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is linear; otherwise, <c>false</c>.
        /// </value>
        public bool? IsLinear
        {
            // Only a stored value of exactly 1 reads as true. Any other value reads as false, and
            // a missing entry reads as null.
            get => this.TryFindEntryItemByName("IsLinear", out MechanicalDeviceInfoNumericItem item)
                ? item.Value == 1
                : null;
            set
            {
                // Both null and false are stored as 0.
                if (this.AddNumericItem("IsLinear", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(IsLinear));
                }
            }
        }

        /// <summary>
        /// Gets or sets the linear comms pitch.
        /// </summary>
        /// <value>
        /// The linear comms pitch.
        /// </value>
        public int? LinearCommsPitch
        {
            get => this.TryFindEntryItemByName("LinearCommsPitch", out MechanicalDeviceParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.AddParameterItem("LinearCommsPitch", "LinearCommsPitch", value))
                {
                    this.OnPropertyChanged(nameof(LinearCommsPitch));
                }
            }
        }

        /// <summary>
        /// Gets or sets the linear line pitch.
        /// </summary>
        /// <value>
        /// The linear line pitch.
        /// </value>
        public int? LinearLinePitch
        {
            get => this.TryFindEntryItemByName("LinearLinePitch", out MechanicalDeviceParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.AddParameterItem("LinearLinePitch", "LinearLinePitch", value))
                {
                    this.OnPropertyChanged(nameof(LinearLinePitch));
                }
            }
        }

        /// <summary>
        /// Gets or sets the linear comms and line pitch units.
        /// </summary>
        /// <value>
        /// The linear comms and line pitch units.
        /// </value>
        public int? LinearCommsAndLinePitchUnits
        {
            get => this.TryFindEntryItemByName("LinearCommsAndLinePitchUnits", out MechanicalDeviceParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.AddParameterItem("LinearCommsAndLinePitchUnits", "LinearCommsAndLinePitchUnits", value))
                {
                    this.OnPropertyChanged(nameof(LinearCommsAndLinePitchUnits));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value determining how comms errors are handled.
        /// </summary>
        public int? ErrorDetectionLevel
        {
            get => this.TryFindEntryItemByName("ErrorDetectionLevel", out MechanicalDeviceParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.AddParameterItem("ErrorDetectionLevel", "ErrorDetectionLevel", value))
                {
                    this.OnPropertyChanged(nameof(ErrorDetectionLevel));
                }
            }
        }

        /// <summary>
        /// Gets or sets the additional power up delay.
        /// </summary>
        /// <value>
        /// The additional power up delay.
        /// </value>
        public decimal? AdditionalPowerUpDelay
        {
            get => this.TryFindEntryItemByName("AdditionalPowerUpDelay", out MechanicalDeviceParameterItem value)
            ? value.Value
            : null;
            set
            {
                if (this.AddParameterItem("AdditionalPowerUpDelay", "AdditionalPowerUpDelay", value))
                {
                    this.OnPropertyChanged(nameof(AdditionalPowerUpDelay));
                }
            }
        }

        /// <summary>
        /// Gets or sets the feedback filter.
        /// </summary>
        /// <value>
        /// The feedback filter.
        /// </value>
        public int? FeedbackFilter
        {
            get => this.TryFindEntryItemByName("FeedbackFilter", out MechanicalDeviceParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.AddParameterItem("FeedbackFilter", "FeedbackFilter", value))
                {
                    this.OnPropertyChanged(nameof(FeedbackFilter));
                }
            }
        }

        /// <summary>
        /// Gets or sets the normalisation turns.
        /// </summary>
        public int? NormalisationTurns
        {
            get => this.TryFindEntryItemByName("NormalisationTurns", out MechanicalDeviceParameterItem item)
            ? (int)item.Value
            : null;
            set
            {
                if (this.AddParameterItem("NormalisationTurns", "NormalisationTurns", value))
                {
                    this.OnPropertyChanged(nameof(NormalisationTurns));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [feedback reverse].
        /// </summary>
        /// <value>
        /// <c>true</c> if [feedback reverse]; otherwise, <c>false</c>.
        /// </value>
        public bool? FeedbackReverse
        {
            // Only a stored value of exactly 1 means reversed.
            get => this.TryFindEntryItemByName("FeedbackReverse", out MechanicalDeviceParameterItem item)
            ? item.Value == 1
            : null;
            set
            {
                // Null is stored as 0, so it reads back as false.
                if (this.AddParameterItem("FeedbackReverse", "FeedbackReverse", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(FeedbackReverse));
                }
            }
        }

        /// <summary>
        /// Gets or sets the calculation time.
        /// </summary>
        /// <value>
        /// The calculation time.
        /// </value>
        public int? CalculationTime
        {
            get => this.TryFindEntryItemByName("CalculationTime", out MechanicalDeviceParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.AddParameterItem("CalculationTime", "CalculationTime", value))
                {
                    this.OnPropertyChanged(nameof(CalculationTime));
                }
            }
        }

        /// <summary>
        /// Gets or sets an index of the additional configuration options.
        /// </summary>
        /// <value>
        /// An index of the additional configuration options.
        /// </value>
        public int? AdditionalConfiguration
        {
            get => this.TryFindEntryItemByName("AdditionalConfiguration", out MechanicalDeviceParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.AddParameterItem("AdditionalConfiguration", "AdditionalConfiguration", value))
                {
                    this.OnPropertyChanged(nameof(AdditionalConfiguration));
                }
            }
        }
        #endregion

        //=================================================
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderMotorFeedback"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <exception cref="ArgumentNullException">builder cannot be null</exception>
        internal EncoderMotorFeedback(MechanicalDeviceBuilder builder) : base(builder) { }

        #endregion

        //=================================================

        #region Methods

        /// <summary>
        /// Determines whether the contained parameter lists are equal.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns></returns>
        public override bool ParametersEqual(object obj)
        {
            // Objects that do not implement IEncoderMotorFeedback are never equal.
            if (!(obj is IEncoderMotorFeedback item))
            {
                return false;
            }

            // Protocol is compared without regard to case. Codes, ErrorDetectionLevel, the delay,
            // filter, normalisation, reverse, calculation time and additional configuration
            // settings play no part in this comparison. The lifted == treats two nulls as equal.
            return string.Equals(this.Protocol, item.Protocol, StringComparison.InvariantCultureIgnoreCase)
                    && this.EncoderTypeIndex == item.EncoderTypeIndex
                    && this.AutoConfiguration == item.AutoConfiguration
                    && this.CommsBits == item.CommsBits
                    && this.CommsBaudRateIndex == item.CommsBaudRateIndex
                    && this.LinearCommsAndLinePitchUnits == item.LinearCommsAndLinePitchUnits
                    && this.LinearCommsPitch == item.LinearCommsPitch
                    && this.LinearLinePitch == item.LinearLinePitch
                    && this.LinesPerRevolution == item.LinesPerRevolution
                    && this.ResolverPoles == item.ResolverPoles
                    && this.ResolverExcitationIndex == item.ResolverExcitationIndex
                    && this.SupplyVoltageIndex == item.SupplyVoltageIndex
                    && this.TerminationSelect == item.TerminationSelect
                    && this.RotaryTurnBits == item.RotaryTurnBits;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var strBld = new StringBuilder();
            strBld.AppendLine(string.Format("Type : {0}", this.Type));
            // The summary shows whether the entry is custom or catalogue, followed by the
            // identifying fields.
            strBld.AppendLine(this.IsCustom ? "Custom Entry" : "System Entry");
            strBld.AppendLine("Manufacturer : " + this.Manufacturer);
            strBld.AppendLine("Model : " + this.Model);
            // Codes never returns null, so a missing entry prints an empty list.
            strBld.AppendLine("Codes : " + string.Join(", ", this.Codes));
            strBld.AppendLine("Protocol : " + this.Protocol);
            return strBld.ToString();
        }

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value has the following meanings: Value Meaning Less than zero This object is less than the <paramref name="other" /> parameter.Zero This object is equal to <paramref name="other" />. Greater than zero This object is greater than <paramref name="other" />.</returns>
        public int CompareTo(IEncoderMotorFeedback other)
        {
            // Models are ordered without regard to case. A null other causes an exception when
            // other.Model is read.
            var ret = string.Compare(this.Model, other.Model, StringComparison.InvariantCultureIgnoreCase);
            if (ret != 0) { return ret; }

            // Encoder type breaks a model tie only when this instance has an index. If it has
            // none, equal models compare as zero even when the other has an index.
            if (this.EncoderTypeIndex != null)
            {
                // Comparing against a null int? gives a positive result, so an instance with an
                // index sorts after one without.
                ret = this.EncoderTypeIndex.Value.CompareTo(other.EncoderTypeIndex);
                return ret;
            }

            return ret;
        }

        #endregion

        public IList<string> AssociatedMechanicalDevices
        {
            get
            {
                // The out value is null when no entry is found, which leads to the create path
                // below.
                this.TryFindEntryItemByName<MechanicalDeviceStringCollectionItem>("AssociatedMotorIdentifiers", out var collectionItem);
                if (collectionItem != null)
                {
                    return collectionItem;
                }
                else
                {
                    // The first read creates an empty "AssociatedMotorIdentifiers" entry, so even
                    // a getter call changes the stored entries.
                    AddStringCollectionItem("AssociatedMotorIdentifiers", "", new string[] { });
                    // The entry is looked up again after it is added, so the value returned is the
                    // stored collection.
                    this.TryFindEntryItemByName<MechanicalDeviceStringCollectionItem>("AssociatedMotorIdentifiers", out var addedItem);

                    return addedItem;
                }
            }
        }
    }
}
