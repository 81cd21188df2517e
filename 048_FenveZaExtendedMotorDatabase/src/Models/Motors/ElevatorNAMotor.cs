/*
 * Extends the elevator motor with a service brake count and a service braking torque, both stored
 * as named numeric items, and reports its own entry type. The count is read back by truncating the
 * stored decimal to int. Equality and ordering first run the full ElevatorMotor checks and then
 * compare the two service values. In ordering, a null count on either side is handled explicitly,
 * while a null torque on this side simply skips the field.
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
    /// <inheritdoc cref="IElevatorNAMotor"/>
    public class ElevatorNAMotor : ElevatorMotor, IElevatorNAMotor
    {
        /// <inheritdoc/>
        public override DatabaseEntryType Type => DatabaseEntryType.ElevatorMotorsNA;

        /// <inheritdoc/>
        public int? ServiceBrakes
        {
            get
            {
                // The item is looked up as IInfoNumericItem even though the variable is named
                // stringItem, and a missing item yields null.
                if (!TryFindEntryItemByName<IInfoNumericItem>("ServiceBrakes", out var stringItem))
                {
                    return default;
                }

                // Truncates toward zero, as the integer getters in ElevatorMotor do.
                return (int)stringItem.Value;
            }

            set
            {
                if (EntryModifier.AddNumericItem("ServiceBrakes", value))
                {
                    OnPropertyChanged("ServiceBrakes");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? ServiceBrakingTorque
        {
            get
            {
                if (!TryFindEntryItemByName<IInfoNumericItem>("ServiceBrakingTorque", out var numericItem))
                {
                    return default;
                }

                return numericItem.Value;
            }

            set
            {
                // The torque is kept as a decimal numeric item with no conversion.
                if (EntryModifier.AddNumericItem("ServiceBrakingTorque", value))
                {
                    OnPropertyChanged("ServiceBrakingTorque");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElevatorNAMotor"/> class.
        /// </summary>
        /// <param name="builder">Builder object.</param>
        internal ElevatorNAMotor(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        /// <inheritdoc/>
        public override bool ParametersEqual(object other)
        {
            // A plain ElevatorMotor is not an IElevatorNAMotor, so it is never equal to this type,
            // even with identical elevator fields.
            if (!(other is IElevatorNAMotor castObject))
            {
                return false;
            }

            return base.ParametersEqual(other)
                   && ServiceBrakes == castObject.ServiceBrakes
                   && ServiceBrakingTorque == castObject.ServiceBrakingTorque;
        }

        /// <inheritdoc/>
        public override int CompareTo(IMotor other)
        {
            // All ElevatorMotor keys, including inertia, decide first, and the service values only
            // break ties.
            int result = base.CompareTo(other);
            if (result is not 0)
            {
                return result;
            }

            if (other is not IElevatorNAMotor castObject)
            {
                // Any motor that is not this type but ties on every elevator field sorts after
                // this one.
                return -1;
            }

            // NOTE: Tests FOR EQUALITY BEFORE RELATIVE ORDER (greater then, less than, etc).
            if (ServiceBrakes != null)
            {
                // When only this value is null it sorts before the other value. When only the
                // other value is null, int.CompareTo(object) returns 1.
                result = ServiceBrakes.Value.CompareTo(castObject.ServiceBrakes);
                if (result is not 0)
                {
                    return result;
                }
            }
            else if (castObject.ServiceBrakes != null)
            {
                // Two null counts fall through to the torque comparison. This side null against
                // another count of 2 returns -1 here.
                return -1;
            }

            if (ServiceBrakingTorque != null)
            {
                // A null torque on this side skips the comparison, so the result stays 0. When
                // only the other torque is null, decimal.CompareTo(object) returns 1.
                result = ServiceBrakingTorque.Value.CompareTo(castObject.ServiceBrakingTorque);
                return result;
            }

            // The result is 0 here, because every earlier branch that found a difference has
            // already returned.
            return result;
        }
    }
}
