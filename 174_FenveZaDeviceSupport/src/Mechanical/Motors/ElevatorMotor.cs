/*
 * Models an elevator motor whose data lives in two kinds of entries: named numeric info items,
 * read with TryFindEntryItemByName and written with AddNumericItem, and parameter items keyed by a
 * drive parameter name, read with TryFindParameterEntry and written with AddParameterItem. Each
 * property reads straight from those entries, so nothing is cached and a missing entry reads as
 * null. A setter raises a change notification only when the add call reports true. The unique
 * identifier appends Roping, SheaveDiameter, CarSpeed and CabinLoad to the base identifier, and
 * ValidateMandatory requires exactly those four entries on top of the base checks. Equality and
 * ordering first defer to the base Motor and then add the elevator fields.
 */
using System;
using System.Linq;
using FenveZa.Common;
using FenveZa.Common.Utils;
using FenveZa.DeviceSupport.Mechanical.Parameters;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    public class ElevatorMotor : Motor, IElevatorMotor
    {
        /// <summary>
        /// ElevatorNAMotor overrides this with its own type, while both report the permanent-magnet
        /// flag below.
        /// </summary>
        public override MechanicalDeviceType Type => MechanicalDeviceType.ElevatorMotors;

        /// <summary>
        /// Fixed to true whatever entries are stored; ElevatorNAMotor inherits this value
        /// unchanged.
        /// </summary>
        public override bool IsPermanentMagnet => true;

        #region Info Items

        #region Nominal Data

        /// <summary>
        /// Motors Maximum Torque
        /// </summary>
        public decimal? TorqueMaximum
        {
            get
            {
                // The getter and setter must use the same item name; if either string changes
                // alone, the property reads null even after a successful set.
                if (!TryFindEntryItemByName("TorqueMaximum", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                // The notification depends on AddNumericItem's result, so listeners hear only of
                // the changes it reports.
                if (AddNumericItem("TorqueMaximum", value))
                    OnPropertyChanged(nameof(TorqueMaximum));
            }
        }

        /// <summary>
        /// Motors Nominal Torque
        /// </summary>
        public decimal? TorqueNominal
        {
            get
            {
                if (!TryFindEntryItemByName("TorqueNominal", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("TorqueNominal", value))
                    OnPropertyChanged(nameof(TorqueNominal));
            }
        }

        /// <summary>
        /// Nominal car speed
        /// </summary>
        [CarSpeedMapping]
        public decimal? CarSpeed
        {
            get
            {
                // The lookup uses only the drive parameter name, which is the second argument the
                // setter passes to AddParameterItem.
                if (!TryFindParameterEntry("Ex00NominalElevatorSpeed", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("CarSpeed", "Ex00NominalElevatorSpeed", value))
                    OnPropertyChanged(nameof(CarSpeed));
            }
        }

        /// <summary>
        /// Current Acceleration
        /// </summary>
        public decimal? CurrentAcceleration
        {
            get
            {
                if (!TryFindEntryItemByName("CurrentAcceleration", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("CurrentAcceleration", value))
                    OnPropertyChanged(nameof(CurrentAcceleration));
            }
        }

        /// <summary>
        /// CurrentLimitValue
        /// </summary>
        [ParameterMapping("SymmCurrentLimit")]
        public decimal? CurrentLimit
        {
            get
            {
                if (!TryFindParameterEntry("SymmCurrentLimit", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("CurrentLimit", "SymmCurrentLimit", value))
                    OnPropertyChanged(nameof(CurrentLimit));
            }
        }

        /// <summary>
        /// Gets the roping for this motor.
        /// </summary>
        [RopingMapping]
        public string Roping
        {
            get
            {
                if (!TryFindParameterEntry("Ex00Roping", out MechanicalDeviceParameterItem entry))
                    return null;

                // Returns RawValue, the text form of the parameter, rather than the numeric Value
                // the other parameter-backed properties return.
                return entry.RawValue;
            }
            set
            {
                if (AddParameterItem("Roping", "Ex00Roping", value))
                    OnPropertyChanged(nameof(Roping));
            }
        }

        #endregion

        #region Mechanical Data

        /// <summary>
        /// Gets or sets the cabin load.
        /// </summary>
        /// <value>
        /// The cabin load.
        /// </value>
        public int? CabinLoad
        {
            get
            {
                if (!TryFindEntryItemByName("CabinLoad", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                // The explicit decimal-to-int conversion truncates toward zero, so a stored 630.9
                // reads back as 630.
                return (int)entry.Value;
            }
            set
            {
                if (AddNumericItem("CabinLoad", value))
                    OnPropertyChanged(nameof(CabinLoad));
            }
        }

        /// <summary>
        /// Maximum cabin weight
        /// </summary>
        public int? MaxCabinWeight
        {
            get
            {
                if (!TryFindEntryItemByName("MaxCabinWeight", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return (int)entry.Value;
            }
            set
            {
                if (AddNumericItem("MaxCabinWeight", value))
                    OnPropertyChanged(nameof(MaxCabinWeight));
            }
        }

        /// <summary>
        /// Gets or sets the diameter of the sheave.
        /// </summary>
        [ParameterMapping("Ex00SheaveDiameter")]
        public int? SheaveDiameter
        {
            get
            {
                if (!TryFindParameterEntry("Ex00SheaveDiameter", out MechanicalDeviceParameterItem entry))
                    return null;

                return (int)entry.Value;
            }
            set
            {
                if (AddParameterItem("SheaveDiameter", "Ex00SheaveDiameter", value))
                    OnPropertyChanged(nameof(SheaveDiameter));
            }
        }

        /// <summary>
        /// Usable width
        /// </summary>
        public int? UsableWidth
        {
            get
            {
                if (!TryFindEntryItemByName("UsableWidth", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                // The nullable cast turns a null Value into null; a fractional value still
                // truncates, so 12.7 reads back as 12.
                return (int?)entry.Value;
            }
            set
            {
                if (AddNumericItem("UsableWidth", value))
                    OnPropertyChanged(nameof(UsableWidth));
            }
        }

        /// <summary>
        /// Shaft load
        /// </summary>
        public int? ShaftLoad
        {
            get
            {
                if (!TryFindEntryItemByName("ShaftLoad", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return (int?)entry.Value;
            }
            set
            {
                if (AddNumericItem("ShaftLoad", value))
                    OnPropertyChanged(nameof(ShaftLoad));
            }
        }

        /// <summary>
        /// Number of brakes
        /// </summary>
        public int? Brakes
        {
            get
            {
                if (!TryFindEntryItemByName("Brakes", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return (int?)entry.Value;
            }
            set
            {
                if (AddNumericItem("Brakes", value))
                    OnPropertyChanged(nameof(Brakes));
            }
        }

        /// <summary>
        /// BrakingTorque
        /// </summary>
        public decimal? BrakingTorque
        {
            get
            {
                if (!TryFindEntryItemByName("BrakingTorque", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("BrakingTorque", value))
                    OnPropertyChanged(nameof(BrakingTorque));
            }
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>The weight.</value>
        public decimal? Weight
        {
            get
            {
                if (!TryFindEntryItemByName("Weight", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("Weight", value))
                    OnPropertyChanged("Weight");
            }
        }

        /// <summary>
        /// MotorLoadInertiaValue
        /// </summary>
        [ParameterMapping("MotorLoadInertia")]
        public decimal? Inertia
        {
            get
            {
                // Inertia is backed by the MotorLoadInertia drive parameter, not by an info item,
                // so it follows the device's parameter set.
                if (!TryFindParameterEntry("MotorLoadInertia", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("Inertia", "MotorLoadInertia", value))
                    OnPropertyChanged(nameof(Inertia));
            }
        }

        #endregion

        #endregion

        #region Implementation of IMecDevice

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public override string UniqueIdentifier => $"{base.UniqueIdentifier}:{Roping}:{SheaveDiameter}:{CarSpeed}:{CabinLoad}";
        #endregion

        #region Overridden from MechanicalDeviceAbstract
        /// <summary>
        /// Overridden to confirm the motor has everything it needs to resolve all of it's remotable items
        /// </summary>
        /// <returns></returns>
        public override bool ValidateMandatory() => base.ValidateMandatory() &&
                                                    this.TryFindParameterEntry("Ex00Roping", out MechanicalDeviceParameterItem _) &&
                                                    this.TryFindParameterEntry("Ex00SheaveDiameter", out MechanicalDeviceParameterItem _) &&
                                                    this.TryFindParameterEntry("Ex00NominalElevatorSpeed", out MechanicalDeviceParameterItem _) &&
                                                    this.TryFindEntryItemByName("CabinLoad", out MechanicalDeviceInfoNumericItem _);

        #endregion

        /// <summary>
        /// The constructor is internal, so instances come from MechanicalDeviceBuilder code in this
        /// assembly.
        /// </summary>
        internal ElevatorMotor(MechanicalDeviceBuilder builder) : base(builder)
        {
        }

        #region Overrides of MechanicalDevice

        /// <summary>
        /// Reports if the mechanical device is equal based on the parameter items
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool ParametersEqual(object other)
        {
            // A null or non-elevator argument fails the pattern match, so it is never
            // parameter-equal.
            if (!(other is IElevatorMotor otherMotor))
                return false;

            // Roping matches case-insensitively, while every numeric field must match exactly,
            // with null equal only to null. TorqueNominal is compared too, as CompareTo orders by it.
            return base.ParametersEqual(other) &&
                   Nullable.Equals(TorqueNominal, otherMotor.TorqueNominal) &&
                   Nullable.Equals(TorqueMaximum, otherMotor.TorqueMaximum) &&
                   Nullable.Equals(CarSpeed, otherMotor.CarSpeed) &&
                   Nullable.Equals(CurrentAcceleration, otherMotor.CurrentAcceleration) &&
                   Nullable.Equals(CurrentLimit, otherMotor.CurrentLimit) &&
                   string.Equals(Roping, otherMotor.Roping, StringComparison.InvariantCultureIgnoreCase) &&
                   Nullable.Equals(CabinLoad, otherMotor.CabinLoad) &&
                   Nullable.Equals(MaxCabinWeight, otherMotor.MaxCabinWeight) &&
                   Nullable.Equals(SheaveDiameter, otherMotor.SheaveDiameter) &&
                   Nullable.Equals(UsableWidth, otherMotor.UsableWidth) &&
                   Nullable.Equals(ShaftLoad, otherMotor.ShaftLoad) &&
                   Nullable.Equals(Brakes, otherMotor.Brakes) &&
                   Nullable.Equals(BrakingTorque, otherMotor.BrakingTorque) &&
                   Nullable.Equals(Weight, otherMotor.Weight) &&
                   Nullable.Equals(Inertia, otherMotor.Inertia);
        }

        #endregion

        #region Implement IComparable

        /// <inheritdoc />
        public override int CompareTo(IMotor other)
        {
            // The base ordering wins; the elevator fields below only break ties it leaves at zero.
            var baseCompare = base.CompareTo(other);
            if (baseCompare != 0)
                return baseCompare;

            // After a base tie, a motor that is not an elevator motor gets -1, so this motor sorts
            // before it.
            if (!(other is IElevatorMotor otherMotor))
                return -1;

            // A field takes part only when this motor has a value for it; when this motor's value
            // is null, the field is skipped whatever the other motor holds.
            if (CarSpeed != null)
            {
                // The other's nullable value is boxed into CompareTo(object); a null boxes to null
                // and gives 1, so with this at 1.6 and the other null the result is 1, while 1.0
                // against 1.6 gives -1.
                baseCompare = CarSpeed.Value.CompareTo(otherMotor.CarSpeed);
                if (baseCompare != 0)
                    return baseCompare;
            }

            // The blocks run in a fixed priority, speed first and inertia last; moving a block
            // changes the resulting sort order.
            if (TorqueNominal != null)
            {
                baseCompare = TorqueNominal.Value.CompareTo(otherMotor.TorqueNominal);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (TorqueMaximum != null)
            {
                baseCompare = TorqueMaximum.Value.CompareTo(otherMotor.TorqueMaximum);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (CurrentAcceleration != null)
            {
                baseCompare = CurrentAcceleration.Value.CompareTo(otherMotor.CurrentAcceleration);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (CurrentLimit != null)
            {
                baseCompare = CurrentLimit.Value.CompareTo(otherMotor.CurrentLimit);
                if (baseCompare != 0)
                    return baseCompare;
            }

            // Roping is compared even when null: string.Compare puts null before any text, treats
            // two nulls as equal, and ignores case, so "ab" and "AB" tie.
            baseCompare = string.Compare(Roping, otherMotor.Roping, StringComparison.InvariantCultureIgnoreCase);
            if (baseCompare != 0)
                return baseCompare;

            if (CabinLoad != null)
            {
                // Integer fields follow the same boxing rule, so 630 against a null cabin load
                // gives 1.
                baseCompare = CabinLoad.Value.CompareTo(otherMotor.CabinLoad);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (MaxCabinWeight != null)
            {
                baseCompare = MaxCabinWeight.Value.CompareTo(otherMotor.MaxCabinWeight);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (SheaveDiameter != null)
            {
                baseCompare = SheaveDiameter.Value.CompareTo(otherMotor.SheaveDiameter);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (UsableWidth != null)
            {
                baseCompare = UsableWidth.Value.CompareTo(otherMotor.UsableWidth);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (ShaftLoad != null)
            {
                baseCompare = ShaftLoad.Value.CompareTo(otherMotor.ShaftLoad);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (Brakes != null)
            {
                baseCompare = Brakes.Value.CompareTo(otherMotor.Brakes);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (BrakingTorque != null)
            {
                baseCompare = BrakingTorque.Value.CompareTo(otherMotor.BrakingTorque);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (Weight != null)
            {
                baseCompare = Weight.Value.CompareTo(otherMotor.Weight);
                if (baseCompare != 0)
                    return baseCompare;
            }

            // Inertia is the last field, so its comparison is returned directly, zero or not.
            if (Inertia != null)
            {
                baseCompare = Inertia.Value.CompareTo(otherMotor.Inertia);
                return baseCompare;
            }

            // Reached only when every compared field tied or was skipped, so the value here is 0.
            return baseCompare;
        }
        #endregion
    }
}
