/*
 * Models an elevator machine that always reports itself as permanent magnet and carries many drive
 * and installation values. CarSpeed, CurrentLimit, Roping, SheaveDiameter and Inertia are stored
 * as parameter entries, some under names that differ from the property
 * ("Ex00NominalElevatorSpeed", "SymmCurrentLimit", "MotorLoadInertia"). The remaining values are
 * named numeric items. The integer properties are read by casting the stored decimal to int. Every
 * setter writes through EntryModifier and notifies only when that call returns true.
 * UniqueIdentifier and ValidateMandatory both build on roping, sheave diameter, car speed and
 * cabin load. ParametersEqual and CompareTo run the Motor checks first and then walk the elevator
 * fields in a fixed order.
 */
#pragma warning disable CS0618
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <inheritdoc cref="IElevatorMotor"/>
    public class ElevatorMotor : Motor, IElevatorMotor
    {
        #region Public properties

        /// <inheritdoc/>
        public override DatabaseEntryType Type => DatabaseEntryType.ElevatorMotors;

        /// <inheritdoc/>
        public override bool IsPermanentMagnet
        {
            get
            {
                // Fixed for this type, whatever entries the motor holds.
                return true;
            }
        }

        /// <inheritdoc/>
        public decimal? TorqueMaximum
        {
            get
            {
                // When no "TorqueMaximum" item exists the getter returns null, and equality treats
                // two missing values as equal.
                if (!TryFindEntryItemByName<IInfoNumericItem>("TorqueMaximum", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("TorqueMaximum", value))
                {
                    OnPropertyChanged("TorqueMaximum");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? TorqueNominal
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("TorqueNominal", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("TorqueNominal", value))
                {
                    OnPropertyChanged("TorqueNominal");
                }
            }
        }

        /// <inheritdoc/>
        [CarSpeedMapping]
        public decimal? CarSpeed
        {
            get
            {
                // Car speed lives under the parameter "Ex00NominalElevatorSpeed", not under a name
                // matching the property, so code looking it up by property name will not find it.
                if (!TryFindParameterEntry("Ex00NominalElevatorSpeed", out var parameterItem))
                {
                    return default;
                }

                return parameterItem.Value;
            }

            set
            {
                // The property name "CarSpeed" is mapped to the parameter
                // "Ex00NominalElevatorSpeed" when the value is written.
                if (EntryModifier.AddParameterItem("CarSpeed", "Ex00NominalElevatorSpeed", value))
                {
                    OnPropertyChanged("CarSpeed");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? CurrentAcceleration
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("CurrentAcceleration", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("CurrentAcceleration", value))
                {
                    OnPropertyChanged("CurrentAcceleration");
                }
            }
        }

        /// <inheritdoc/>
        [ParameterMapping("SymmCurrentLimit")]
        public decimal? CurrentLimit
        {
            get
            {
                // The current limit is read from the "SymmCurrentLimit" parameter.
                if (!TryFindParameterEntry("SymmCurrentLimit", out var parameterItem))
                {
                    return default;
                }

                return parameterItem.Value;
            }

            set
            {
                if (EntryModifier.AddParameterItem("CurrentLimit", "SymmCurrentLimit", value))
                {
                    OnPropertyChanged("CurrentLimit");
                }
            }
        }

        /// <inheritdoc/>
        [RopingMapping]
        public string Roping
        {
            get
            {
                if (!TryFindParameterEntry("Ex00Roping", out var parameterItem))
                {
                    return default;
                }

                // Roping is text, so the getter returns the entry's RawValue and not the numeric
                // Value used by the other parameter properties.
                return parameterItem.RawValue;
            }

            set
            {
                if (EntryModifier.AddParameterItem("Roping", "Ex00Roping", value))
                {
                    OnPropertyChanged("Roping");
                }
            }
        }

        /// <inheritdoc/>
        public int? CabinLoad
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("CabinLoad", out var numericItem))
                {
                    return default;
                }

                // The explicit decimal-to-int conversion truncates toward zero, so a stored 1250.7
                // reads back as 1250. A value outside the int range throws OverflowException.
                return (int)numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("CabinLoad", value))
                {
                    OnPropertyChanged("CabinLoad");
                }
            }
        }

        /// <inheritdoc/>
        public int? MaxCabinWeight
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("MaxCabinWeight", out var numericItem))
                {
                    return default;
                }

                // Same truncating cast as CabinLoad, applied to the stored maximum cabin weight.
                return (int)numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("MaxCabinWeight", value))
                {
                    OnPropertyChanged("MaxCabinWeight");
                }
            }
        }

        /// <inheritdoc/>
        [ParameterMapping("Ex00SheaveDiameter")]
        public int? SheaveDiameter
        {
            get
            {
                if (!TryFindParameterEntry("Ex00SheaveDiameter", out var parameterItem))
                {
                    return default;
                }

                // Read from the "Ex00SheaveDiameter" parameter and truncated to int, so a stored
                // 320.9 reads back as 320.
                return (int)parameterItem.Value;
            }

            set
            {
                if (EntryModifier.AddParameterItem("SheaveDiameter", "Ex00SheaveDiameter", value))
                {
                    OnPropertyChanged("SheaveDiameter");
                }
            }
        }


        /// <inheritdoc/>
        public int? UsableWidth
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("UsableWidth", out var numericItem))
                {
                    return default;
                }

                // Truncated to int in the same way as the other integer items.
                return (int)numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("UsableWidth", value))
                {
                    OnPropertyChanged("UsableWidth");
                }
            }
        }

        /// <inheritdoc/>
        public int? ShaftLoad
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("ShaftLoad", out var numericItem))
                {
                    return default;
                }

                return (int)numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("ShaftLoad", value))
                {
                    OnPropertyChanged("ShaftLoad");
                }
            }
        }

        /// <inheritdoc/>
        public int? Brakes
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("Brakes", out var numericItem))
                {
                    return default;
                }

                // The brake count is kept as a numeric item and read back as a truncated int.
                return (int)numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("Brakes", value))
                {
                    OnPropertyChanged("Brakes");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? BrakingTorque
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("BrakingTorque", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("BrakingTorque", value))
                {
                    OnPropertyChanged("BrakingTorque");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? Weight
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("Weight", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("Weight", value))
                {
                    OnPropertyChanged("Weight");
                }
            }
        }

        /// <inheritdoc/>
        [ParameterMapping("MotorLoadInertia")]
        public decimal? Inertia
        {
            get
            {
                // Inertia is read from the "MotorLoadInertia" parameter, not from a numeric item
                // named after the property.
                if (!TryFindParameterEntry("MotorLoadInertia", out var parameterItem))
                {
                    return default;
                }

                return parameterItem.Value;
            }

            set
            {
                if (EntryModifier.AddParameterItem("Inertia", "MotorLoadInertia", value))
                {
                    OnPropertyChanged("Inertia");
                }
            }
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Overridden to allow identifying unique machine elevator characteristics.
        /// </remarks>
        public override string UniqueIdentifier => $"{base.UniqueIdentifier}:{Roping}:{SheaveDiameter}:{CarSpeed}:{CabinLoad}";

        #endregion
        #region Public methods

        /// <inheritdoc/>
        public override bool ValidateMandatory()
        {
            // Besides the base mandatory fields, all four values that make up the unique key must
            // be present, each found where its property stores it.
            return base.ValidateMandatory()
                   && TryFindParameterEntry("Ex00Roping", out var _)
                   && TryFindParameterEntry("Ex00SheaveDiameter", out var _)
                   && TryFindParameterEntry("Ex00NominalElevatorSpeed", out var _)
                   && TryFindEntryItemByName<IInfoNumericItem>("CabinLoad", out var _);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ElevatorMotor"/> class.
        /// </summary>
        /// <param name="builder">Builder object.</param>
        internal ElevatorMotor(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        #endregion

        #region Overrides
        /// <inheritdoc/>
        public override bool ParametersEqual(object other)
        {
            // Any motor that is not an elevator motor is unequal, even when its base fields match.
            if (!(other is IElevatorMotor castObject))
            {
                return false;
            }

            // Roping is matched case-insensitively under the invariant culture, consistent with
            // CompareTo. TorqueNominal is compared here as well, consistent with CompareTo.
            return base.ParametersEqual(other)
                   && TorqueNominal == castObject.TorqueNominal
                   && TorqueMaximum == castObject.TorqueMaximum
                   && CarSpeed == castObject.CarSpeed
                   && CurrentAcceleration == castObject.CurrentAcceleration
                   && CurrentLimit == castObject.CurrentLimit
                   && string.Equals(Roping, castObject.Roping, StringComparison.InvariantCultureIgnoreCase)
                   && CabinLoad == castObject.CabinLoad
                   && MaxCabinWeight == castObject.MaxCabinWeight
                   && SheaveDiameter == castObject.SheaveDiameter
                   && UsableWidth == castObject.UsableWidth
                   && ShaftLoad == castObject.ShaftLoad
                   && Brakes == castObject.Brakes
                   && BrakingTorque == castObject.BrakingTorque
                   && Weight == castObject.Weight
                   && Inertia == castObject.Inertia;
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Sorts (in order of relative importance):
        ///     Car speed
        ///     Nominal torque
        ///     Maximum torque
        ///     Current acceleration
        ///     Current limit
        ///     Roping
        ///     Cabin load
        ///     Max cabin weight
        ///     Sheave diameter
        ///     Usable width
        ///     Shaft load
        ///     Brakes
        ///     Braking torque
        ///     Weight
        ///     Inertia
        /// </remarks>
        public override int CompareTo(IMotor other)
        {
            int result = base.CompareTo(other);
            if (result is not 0)
            {
                // Base Motor ordering wins, and the elevator fields only break ties.
                return result;
            }

            if (other is not IElevatorMotor castObject)
            {
                // A non-elevator motor that ties on the base fields sorts after this one.
                return -1;
            }

            // NOTE: Tests FOR EQUALITY BEFORE RELATIVE ORDER (greater then, less than, etc).
            if (CarSpeed != null)
            {
                // For every nullable field below, a null on this side skips the field, while a
                // null on the other side makes CompareTo(object) return 1. So with this at null
                // and the other at 1.5 the field is passed over, but the swapped call returns 1.
                result = CarSpeed.Value.CompareTo(castObject.CarSpeed);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (TorqueNominal != null)
            {
                // TorqueNominal is the second key, after car speed.
                result = TorqueNominal.Value.CompareTo(castObject.TorqueNominal);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (TorqueMaximum != null)
            {
                result = TorqueMaximum.Value.CompareTo(castObject.TorqueMaximum);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (CurrentAcceleration != null)
            {
                result = CurrentAcceleration.Value.CompareTo(castObject.CurrentAcceleration);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (CurrentLimit != null)
            {
                result = CurrentLimit.Value.CompareTo(castObject.CurrentLimit);
                if (result is not 0)
                {
                    return result;
                }
            }

            // Roping has no null guard. string.Compare orders null before any string and treats
            // two nulls as equal, so null against "2:1" gives a negative result.
            result = string.Compare(Roping, castObject.Roping, StringComparison.InvariantCultureIgnoreCase);
            if (result is not 0)
            {
                return result;
            }

            if (CabinLoad != null)
            {
                // The int? argument is boxed, so int.CompareTo(object) compares it as an int, or
                // returns 1 when it is null.
                result = CabinLoad.Value.CompareTo(castObject.CabinLoad);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (MaxCabinWeight != null)
            {
                result = MaxCabinWeight.Value.CompareTo(castObject.MaxCabinWeight);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (SheaveDiameter != null)
            {
                // SheaveDiameter is compared after cabin load and maximum cabin weight and before
                // usable width.
                result = SheaveDiameter.Value.CompareTo(castObject.SheaveDiameter);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (UsableWidth != null)
            {
                result = UsableWidth.Value.CompareTo(castObject.UsableWidth);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (ShaftLoad != null)
            {
                result = ShaftLoad.Value.CompareTo(castObject.ShaftLoad);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (Brakes != null)
            {
                // The brake count is compared before braking torque, so two motors with different
                // counts are never ordered by torque.
                result = Brakes.Value.CompareTo(castObject.Brakes);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (BrakingTorque != null)
            {
                result = BrakingTorque.Value.CompareTo(castObject.BrakingTorque);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (Weight != null)
            {
                result = Weight.Value.CompareTo(castObject.Weight);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (Inertia != null)
            {
                result = Inertia.Value.CompareTo(castObject.Inertia);
                // Inertia is the final key, and its result is returned directly, including 0.
                return result;
            }

            // Reaching here means every field that was present on this side compared equal, so the
            // result is 0.
            return result;
        }
        #endregion
    }
}
