/*
 * Provides the abstract base for motors, exposing rated values and descriptive fields as nullable
 * properties backed by named items in the device's item collection. Each getter looks an item up
 * by name and returns null when it is absent. Each setter writes through one of the Add*Item
 * helpers and raises OnPropertyChanged only when that helper reports a change, also notifying
 * properties derived from the changed one. ParametersEqual and CompareTo walk this motor's items
 * and look each name up on the other motor. Subclasses extend both methods by calling these base
 * versions first.
 */
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    public abstract class Motor : MechanicalDevice, IMotor, IAssociatedMechanicalDevices
    {
        /// <summary>
        /// Values of the phase-convention string item that a derived servo motor stores; the
        /// phase-to-phase value is matched case-insensitively when read back.
        /// </summary>
        protected const string PerPhaseIdentifier = "per ph";
        protected const string PhaseToPhaseIdentifier = "ph to ph";

        /// <summary>
        /// Gets whether the motor is a permanent magnet motor.
        /// </summary>
        public abstract bool IsPermanentMagnet { get; }

        /// <summary>
        /// Set only through SetDevice and null until it is called; the servo motor reads it to
        /// compute current-loop gains that depend on the attached device.
        /// </summary>
        protected IDevice Device { get; private set; }

        public virtual void SetDevice(IDevice device)
        {
            Device = device;
        }

        protected Motor(MechanicalDeviceBuilder builder)
            : base(builder)
        { }

#region Parameters

        /// <summary>
        ///  Gets or sets the rated voltage of the motor.
        /// </summary>
        [ParameterMapping("RatedVoltage")]
        public int? Voltage
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Looked up by the parameter name that the setter passes as its second argument,
                // so both sides must stay in step.
                if (!TryFindParameterEntry("RatedVoltage", out item))
                    return null;

                return item.PValue.AsInt;
            }
            set
            {
                if (AddParameterItem(nameof(Voltage), "RatedVoltage", value))
                    OnPropertyChanged(nameof(Voltage));
            }
        }

        /// <summary>
        ///  Gets or sets the rated current of the motor.
        /// </summary>
        [RatedCurrentMapping]
        public decimal? CurrentNominal
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindParameterEntry("RatedCurrent", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(CurrentNominal), "RatedCurrent", value))
                    OnPropertyChanged(nameof(CurrentNominal));
            }
        }

        /// <summary>
        /// Gets or sets the pole count of the motor.
        /// </summary>
        [NumberOfMotorPolesMapping]
        public int? Poles
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Either parameter name is accepted, tried in the order given, while the setter
                // only ever writes NumberOfMotorPoles.
                if (!TryFindParameterEntry(new[] { "NumberOfMotorPoles", "NumberOfPoles" }, out item))
                    return null;

                return item.PValue.AsInt;
            }
            set
            {
                if (AddParameterItem(nameof(Poles), "NumberOfMotorPoles", value))
                {
                    OnPropertyChanged(nameof(Poles));
                    // PolePairs is derived from Poles, so bindings on it must be told as well.
                    OnPropertyChanged(nameof(PolePairs));
                }
            }
        }

        /// <summary>
        /// Calculates or sets the pole pair count.
        /// </summary>
        public int? PolePairs
        {
            // Uses integer division with a fallback of 0, so 8 poles gives 4, 5 poles gives 2, and
            // no pole entry gives 0 rather than null; setting 3 stores 6 poles, and setting null
            // passes null on to Poles.
            get => Poles / 2 ?? 0;
            set => Poles = value * 2;
        }

        /// <summary>
        ///  Gets or sets the frame size.
        /// </summary>
        public int? FrameSize
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName("FrameSize", out item))
                    return null;

                // The explicit cast drops any fractional part of the stored number, so 90.7 reads
                // back as 90.
                return (int)item.Value;
            }
            set
            {
                if (AddNumericItem(nameof(FrameSize), value))
                    OnPropertyChanged(nameof(FrameSize));
            }
        }

        /// <summary>
        /// Gets or sets the rated speed of the motor.
        /// </summary>
        [ParameterMapping("RatedSpeed")]
        public decimal? Speed
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Looked up by the item name Speed, whereas the setter also supplies the parameter
                // name RatedSpeed.
                if (!TryFindEntryItemByName("Speed", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(Speed), "RatedSpeed", value))
                    OnPropertyChanged(nameof(Speed));
            }
        }

        /// <summary>
        /// Gets or sets the rated power of the motor.
        /// </summary>
        public decimal? Power
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName("Power", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddNumericItem(nameof(Power), value))
                    OnPropertyChanged(nameof(Power));
            }
        }

        public string Series
        {
            get
            {
                MechanicalDeviceInfoStringItem item;
                if (!TryFindEntryItemByName("Series", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddStringItem(nameof(Series), nameof(Series), value))
                    OnPropertyChanged(nameof(Series));
            }
        }

        public string Length
        {
            get
            {
                MechanicalDeviceInfoStringItem item;
                if (!TryFindEntryItemByName("Length", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddStringItem(nameof(Length), nameof(Length), value))
                    OnPropertyChanged(nameof(Length));
            }
        }

#endregion

        public IList<string> AssociatedMechanicalDevices
        {
            get
            {
                MechanicalDeviceStringCollectionItem item;
                // The collection item is returned directly, so callers edit the stored list in
                // place.
                if (TryFindEntryItemByName("CompatiblePositionFeedbackTypes", out item))
                    return item;
                if (IsCustom)
                {
                    // Custom entries get an empty collection that is created and stored on first
                    // access, then fetched back so later edits persist with the device.
                    AddItem(new MechanicalDeviceStringCollectionItem()
                    {
                        Name = "CompatiblePositionFeedbackTypes"
                    });
                    return FindEntryItemByName<MechanicalDeviceStringCollectionItem>("CompatiblePositionFeedbackTypes");
                }
                else
                {
                    // System entries without the item get a fresh collection that is never added,
                    // so anything written to it is discarded.
                    return new MechanicalDeviceStringCollectionItem();
                }
            }
        }

        /// <summary>
        /// Only parameter items present on this motor are checked, and each must exist on the other
        /// motor with an equal PValue. A parameter that only the other motor has does not affect
        /// the result, and anything other than an IMotor is never equal.
        /// </summary>
        public override bool ParametersEqual(object other)
        {
            var motor = other as IMotor;
            if (motor == null)
                return false;

            //tests if every parameter of this motor exists for the other motor
            foreach (var name in Items.OfType<MechanicalDeviceParameterItem>().Select(p => p.Name))
            {
                var thisExists = TryFindEntryItemByName<MechanicalDeviceParameterItem>(name, out var thisParameter);
                var otherExists = motor.TryFindEntryItemByName<MechanicalDeviceParameterItem>(name, out var otherParameter);
                if (thisExists != otherExists)
                    return false;

                if (thisExists && thisParameter.PValue != otherParameter.PValue)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Walks this motor's items in collection order. An item present on only one side returns
        /// -1 whichever side has it; otherwise the first case-insensitive difference in RawValue
        /// decides, so "abc" against "ABD" gives a negative result. A result of 0 means every item
        /// matched.
        /// </summary>
        public virtual int CompareTo(IMotor other)
        {
            int result = 0;
            //tests if every parameter of this motor exists for the other motor
            foreach (var name in Items.Select(p => p.Name))
            {
                var thisExists = TryFindEntryItemByName<IMechanicalDeviceItem>(name, out var thisValue);
                var otherExists = other.TryFindEntryItemByName<IMechanicalDeviceItem>(name, out var otherValue);
                if (thisExists != otherExists)
                    return -1;

                if (thisExists)
                {
                    result = string.Compare(thisValue.RawValue, otherValue.RawValue, StringComparison.InvariantCultureIgnoreCase);
                    if (result != 0)
                        return result;
                }
            }
            return result;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Type : {Type}");
            // Writes only type, entry kind, manufacturer, model, frame size and rated current, one
            // per line; a missing frame size or current leaves the text after the colon empty.
            sb.AppendLine(IsCustom ? "Custom Entry" : "System Entry");
            sb.AppendLine("Manufacturer : " + Manufacturer);
            sb.AppendLine("Model : " + Model);
            sb.AppendLine($"FrameSize : {FrameSize}");
            sb.AppendLine($"CurrentNominal : {CurrentNominal}");
            return sb.ToString();
        }
    }
}
