/*
 * Presents an encoder's position-feedback settings as typed properties over the generic item list
 * that DatabaseEntry holds. Each getter looks up an item by name, ignoring case, with
 * TryFindEntryItemByName and converts its raw value: it parses enum text, maps stored strings to
 * device indexes through converters that take Classifier and PositionInterface, or casts parameter
 * values. When the item is absent the getter returns null or an empty value. Each setter converts
 * back and hands the value to EntryModifier, and most raise PropertyChanged only when the modifier
 * reports success. No field caches a value, so ParametersEqual, ToString and CompareTo, which are
 * built on these properties, see the current item list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Extensions;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Encoder (position feedback) entry. The fields are read from the entry items by name and
    /// written through the entry modifier, so only custom encoders can be changed.
    /// </summary>
    public class EncoderMotorFeedback : MotorFeedback, IEncoderMotorFeedback
    {
        #region Properties

        /// <summary>
        /// Entries of this class report PositionFeedback, which DatabaseEntry's explicit
        /// IMechanicalDevice.Type casts to the mechanical device type with the same value.
        /// </summary>
        public override DatabaseEntryType Type => DatabaseEntryType.PositionFeedback;

        public IEnumerable<string> Codes
        {
            // Returns the stored collection item itself, so callers see its live contents; when
            // the entry has no such item, a new empty StringCollection is returned that is not
            // attached to the entry.
            get => this.TryFindEntryItemByName("CTD Position Feedback Codes", out IStringCollectionItem codes) ? codes : new StringCollection();
            set
            {
                // The bool from the modifier gates the notification here and in the setters below,
                // so a write the modifier rejects raises no event.
                if (this.EntryModifier.AddStringCollectionItem("CTD Position Feedback Codes", string.Empty, value))
                {
                    this.OnPropertyChanged(nameof(Codes));
                }
            }
        }

        public string Protocol
        {
            // A missing Protocol item reads as an empty string rather than null, so
            // ParametersEqual treats a missing protocol and an empty one as equal.
            get => this.TryFindEntryItemByName("Protocol", out IInfoStringItem protocol) ? protocol.Value : string.Empty;
            set
            {
                if (this.EntryModifier.AddStringItem("Protocol", string.Empty, value))
                {
                    this.OnPropertyChanged(nameof(Protocol));
                }
            }
        }

        /// <summary>
        /// The "Device Type" text names the encoder type by name or by description. The
        /// EncoderType values match the drive descriptors, so the value is also the type index.
        /// </summary>
        public EncoderType EncoderType
        {
            get => this.TryFindEntryItemByName("Device Type", out IInfoStringItem item)
                ? EncoderTypeFromString(item.Value)
                : EncoderType.None;
            set
            {
                // The description text is stored, not the enum name; EncoderTypeFromString accepts
                // either, so a value written here reads back through the description match unless
                // an earlier enum value has the same name or description.
                if (this.EntryModifier.AddStringItem("Device Type", string.Empty, value.GetDescription()))
                {
                    // EncoderTypeIndex is derived from EncoderType, so both notifications are
                    // raised.
                    this.OnPropertyChanged(nameof(EncoderType));
                    this.OnPropertyChanged(nameof(EncoderTypeIndex));
                }
            }
        }

        public int? EncoderTypeIndex
        {
            // EncoderType.None is reported as null, and setting null stores None; any other type
            // gives its underlying integer, so a type with value 3 reads as 3.
            get => this.EncoderType == EncoderType.None ? null : (int)this.EncoderType;
            set => this.EncoderType = value.HasValue ? (EncoderType)value.Value : EncoderType.None;
        }

        private static EncoderType EncoderTypeFromString(string value)
        {
            // Enum.GetValues yields members in order of underlying value, so the first member
            // whose name or description matches wins; text that matches nothing falls back to
            // None.
            foreach (EncoderType type in Enum.GetValues(typeof(EncoderType)))
            {
                if (string.Equals(type.ToString(), value, StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(type.GetDescription(), value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return type;
                }
            }

            return EncoderType.None;
        }

        public int? SupplyVoltageIndex
        {
            // SupplyVoltageConverter turns the stored text into a device index using the entry's
            // current Classifier and PositionInterface, so the same text can give a different
            // index if those change; the setter converts back with the same pair.
            get => this.TryFindEntryItemByName("Supply Voltage", out IInfoStringItem item)
                ? SupplyVoltageConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.EntryModifier.AddStringItem("Supply Voltage", string.Empty, SupplyVoltageConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(SupplyVoltageIndex));
                }
            }
        }

        public bool? AutoConfiguration
        {
            // Any positive stored value reads as true. The setter writes 1 for true and 0 for both
            // false and null, so once the write succeeds, assigning null makes the property read
            // false, not null.
            get => this.TryFindEntryItemByName("AutoConfiguration", out IParameterItem autoConfig)
                ? autoConfig.Value > 0
                : null;
            set
            {
                // The item is named AutoConfiguration but is tied to the drive parameter
                // AutoConfigSelect, and GetEntryParameters uses that drive name when applying or
                // matching.
                if (this.EntryModifier.AddParameterItem("AutoConfiguration", "AutoConfigSelect", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(AutoConfiguration));
                }
            }
        }

        public decimal? CommsBits
        {
            get => this.TryFindEntryItemByName("CommsBits", out IParameterItem commsBits)
                ? commsBits.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("CommsBits", "CommsBits", value))
                {
                    this.OnPropertyChanged(nameof(CommsBits));
                }
            }
        }

        public int? CommsBaudRateIndex
        {
            // Converted like SupplyVoltageIndex, through BaudRateConverter with the same
            // Classifier and PositionInterface in both directions.
            get => this.TryFindEntryItemByName("Baud Rate", out IInfoStringItem item)
                ? BaudRateConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.EntryModifier.AddStringItem("Baud Rate", string.Empty, BaudRateConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(CommsBaudRateIndex));
                }
            }
        }

        public decimal? TerminationSelect
        {
            get => this.TryFindEntryItemByName("TerminationSelect", out IParameterItem termSelect)
                ? termSelect.Value
                : null;
            set
            {
                // The drive parameter name is empty, and GetEntryParameters drops empty names, so
                // this item by itself adds no device parameter to apply or match.
                if (this.EntryModifier.AddParameterItem("TerminationSelect", "", value))
                {
                    this.OnPropertyChanged(nameof(TerminationSelect));
                }
            }
        }

        public int? ResolverPoles
        {
            // PolesConverter converts the item value on read and the setter converts back before
            // storing, so the item need not hold the number the property shows; the int cast drops
            // any fraction and throws OverflowException outside the int range.
            get => this.TryFindEntryItemByName("Resolver Poles", out IParameterItem poles)
                ? PolesConverter.ConvertToDevicePolesPairs((int)poles.Value)
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("Resolver Poles", "ResolverPoles", PolesConverter.RevertPolePairsToTotalPoles(value)))
                {
                    this.OnPropertyChanged(nameof(ResolverPoles));
                }
            }
        }

        public int? ResolverExcitationIndex
        {
            // Converted like SupplyVoltageIndex, through ResolverExcitationConverter.
            get => this.TryFindEntryItemByName("Resolver Excitation", out IInfoStringItem item)
                ? ResolverExcitationConverter.FromBaseStringToDeviceIndex(item.Value, this.Classifier, this.PositionInterface)
                : null;
            set
            {
                if (this.EntryModifier.AddStringItem("Resolver Excitation", string.Empty, ResolverExcitationConverter.FromDeviceToBaseString(value, this.Classifier, this.PositionInterface)))
                {
                    this.OnPropertyChanged(nameof(ResolverExcitationIndex));
                }
            }
        }

        public int? RotaryTurnBits
        {
            get => this.TryFindEntryItemByName("RotaryTurnsBits", out IInfoNumericItem item)
                ? (int?)item.Value
                : null;
            set => this.EntryModifier.AddNumericItem("RotaryTurnsBits", value);
        }

        public int? LinesPerRevolution
        {
            // The stored name is spelled LinesperRevolution; lookups ignore case, so an item named
            // LinesPerRevolution is found as well.
            get => this.TryFindEntryItemByName("LinesperRevolution", out IParameterItem lines)
                ? (int)lines.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("LinesperRevolution", "RotaryLinesPerRev", value))
                {
                    this.OnPropertyChanged(nameof(LinesPerRevolution));
                }
            }
        }

        public bool? IsLinear
        {
            // Only a stored 1 reads as true, unlike AutoConfiguration, where any positive value
            // does; the setter writes 0 for null as well as for false.
            get => this.TryFindEntryItemByName("IsLinear", out IInfoNumericItem item)
                ? item.Value == 1
                : null;
            set
            {
                if (this.EntryModifier.AddNumericItem("IsLinear", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(IsLinear));
                }
            }
        }

        public int? LinearCommsPitch
        {
            get => this.TryFindEntryItemByName("LinearCommsPitch", out IParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("LinearCommsPitch", "LinearCommsPitch", value))
                {
                    this.OnPropertyChanged(nameof(LinearCommsPitch));
                }
            }
        }

        public int? LinearLinePitch
        {
            get => this.TryFindEntryItemByName("LinearLinePitch", out IParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("LinearLinePitch", "LinearLinePitch", value))
                {
                    this.OnPropertyChanged(nameof(LinearLinePitch));
                }
            }
        }

        public int? LinearCommsAndLinePitchUnits
        {
            get => this.TryFindEntryItemByName("LinearCommsAndLinePitchUnits", out IParameterItem pitch)
                ? (int)pitch.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("LinearCommsAndLinePitchUnits", "LinearCommsAndLinePitchUnits", value))
                {
                    this.OnPropertyChanged(nameof(LinearCommsAndLinePitchUnits));
                }
            }
        }

        public int? ErrorDetectionLevel
        {
            get => this.TryFindEntryItemByName("ErrorDetectionLevel", out IParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("ErrorDetectionLevel", "ErrorDetectionLevel", value))
                {
                    this.OnPropertyChanged(nameof(ErrorDetectionLevel));
                }
            }
        }

        public decimal? AdditionalPowerUpDelay
        {
            get => this.TryFindEntryItemByName("AdditionalPowerUpDelay", out IParameterItem value)
            ? value.Value
            : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("AdditionalPowerUpDelay", "AdditionalPowerUpDelay", value))
                {
                    this.OnPropertyChanged(nameof(AdditionalPowerUpDelay));
                }
            }
        }

        public int? FeedbackFilter
        {
            get => this.TryFindEntryItemByName("FeedbackFilter", out IParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("FeedbackFilter", "FeedbackFilter", value))
                {
                    this.OnPropertyChanged(nameof(FeedbackFilter));
                }
            }
        }

        public int? NormalisationTurns
        {
            get => this.TryFindEntryItemByName("NormalisationTurns", out IParameterItem item)
            ? (int)item.Value
            : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("NormalisationTurns", "NormalisationTurns", value))
                {
                    this.OnPropertyChanged(nameof(NormalisationTurns));
                }
            }
        }

        public bool? FeedbackReverse
        {
            // Same true-only-for-1 rule as IsLinear, but held as a parameter item tied to the
            // FeedbackReverse drive parameter.
            get => this.TryFindEntryItemByName("FeedbackReverse", out IParameterItem item)
            ? item.Value == 1
            : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("FeedbackReverse", "FeedbackReverse", value == true ? 1 : 0))
                {
                    this.OnPropertyChanged(nameof(FeedbackReverse));
                }
            }
        }

        public int? CalculationTime
        {
            get => this.TryFindEntryItemByName("CalculationTime", out IParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("CalculationTime", "CalculationTime", value))
                {
                    this.OnPropertyChanged(nameof(CalculationTime));
                }
            }
        }

        public int? AdditionalConfiguration
        {
            get => this.TryFindEntryItemByName("AdditionalConfiguration", out IParameterItem item)
                ? (int)item.Value
                : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("AdditionalConfiguration", "AdditionalConfiguration", value))
                {
                    this.OnPropertyChanged(nameof(AdditionalConfiguration));
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Internal, so instances are created only inside this assembly; the builder goes to the
        /// MotorFeedback base.
        /// </summary>
        internal EncoderMotorFeedback(IDatabaseEntryBuilder builder) : base(builder) { }

        #endregion


        #region Methods

        /// <summary>
        /// Compares only the properties below and does not call the base comparison, so Codes,
        /// Manufacturer, Model, IsLinear and the settings from ErrorDetectionLevel onward play no
        /// part. Nullable values compare lifted: two missing values are equal, and a missing and a
        /// present one are not.
        /// </summary>
        public override bool ParametersEqual(object obj)
        {
            if (!(obj is IEncoderMotorFeedback item))
            {
                return false;
            }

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
        /// Builds a multi-line text with one line each for the type, custom or system origin,
        /// manufacturer, model, codes joined by commas, and protocol, in place of DatabaseEntry's
        /// single-line form.
        /// </summary>
        public override string ToString()
        {
            var strBld = new StringBuilder();
            strBld.AppendLine(string.Format("Type : {0}", this.Type));
            strBld.AppendLine(this.IsCustom ? "Custom Entry" : "System Entry");
            strBld.AppendLine("Manufacturer : " + this.Manufacturer);
            strBld.AppendLine("Model : " + this.Model);
            strBld.AppendLine("Codes : " + string.Join(", ", this.Codes));
            strBld.AppendLine("Protocol : " + this.Protocol);
            return strBld.ToString();
        }

        /// <summary>
        /// Orders by Model ignoring case; only on a tie, and only when this entry has an encoder
        /// type, it then orders by index. The other index is boxed, and a null boxes to null, which
        /// int.CompareTo ranks lowest: with equal models, this index 3 against 5 gives a negative
        /// result, and against a missing index a positive one. When this entry has no type, equal
        /// models give 0. The other entry must not be null.
        /// </summary>
        public int CompareTo(IEncoderMotorFeedback other)
        {
            var ret = string.Compare(this.Model, other.Model, StringComparison.InvariantCultureIgnoreCase);
            if (ret != 0) { return ret; }

            if (this.EncoderTypeIndex != null)
            {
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
                // Reading this property can change the entry: when the collection item is missing,
                // an empty one is added through the modifier and then looked up again.
                this.TryFindEntryItemByName<IStringCollectionItem>("AssociatedMotorIdentifiers", out var collectionItem);
                if (collectionItem != null)
                {
                    // The item object itself is returned, so adding to the list edits the entry's
                    // stored identifiers directly.
                    return collectionItem;
                }
                else
                {
                    this.EntryModifier.AddStringCollectionItem("AssociatedMotorIdentifiers", "", new string[] { });
                    this.TryFindEntryItemByName<IStringCollectionItem>("AssociatedMotorIdentifiers", out var addedCollectionItem);

                    // If the add did not produce an item, the second lookup leaves this null, and
                    // null is returned.
                    return addedCollectionItem;
                }
            }
        }
    }
}
