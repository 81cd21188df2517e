/*
 * Extends the elevator motor with a service brake count and a service braking torque, both stored
 * as named numeric info items like the inherited fields. Equality and ordering first run the full
 * ElevatorMotor checks and then these two fields, so an NA motor ties with another only when every
 * inherited elevator field also ties.
 */
using System;
using FenveZa.Common;
using FenveZa.Common.Utils;
using FenveZa.DeviceSupport.Mechanical.Parameters;
using FenveZa.DeviceSupport.Mechanical.Parameters.BaseDriveSettings;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    public class ElevatorNAMotor : ElevatorMotor, IElevatorNAMotor
    {
        /// <summary>
        /// Replaces the ElevatorMotors type reported by the parent; IsPermanentMagnet stays
        /// inherited as true.
        /// </summary>
        public override MechanicalDeviceType Type => MechanicalDeviceType.ElevatorMotorsNA;

        /// <summary>
        /// Number of service brakes
        /// </summary>
        public int? ServiceBrakes
        {
            get
            {
                if (!TryFindEntryItemByName("ServiceBrakes", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                // The explicit conversion truncates toward zero, so a stored 2.9 reads back as 2.
                return (int)entry.Value;
            }
            set
            {
                if (AddNumericItem("ServiceBrakes", value))
                    OnPropertyChanged(nameof(ServiceBrakes));
            }
        }

        /// <summary>
        /// Gets or sets the service braking torque as a percentage of the motor rated torque.
        /// </summary>
        /// <value>The service braking torque as a percentage of the motor rated torque.</value>
        public decimal? ServiceBrakingTorque
        {
            get
            {
                if (!TryFindEntryItemByName("ServiceBrakingTorque", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("ServiceBrakingTorque", value))
                    OnPropertyChanged(nameof(ServiceBrakingTorque));
            }
        }

        internal ElevatorNAMotor(MechanicalDeviceBuilder builder) : base(builder)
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
            // This check is stricter than the parent's IElevatorMotor check, so a plain elevator
            // motor is rejected before the inherited comparison runs.
            if (!(other is IElevatorNAMotor otherMotor))
                return false;

            return base.ParametersEqual(other) &&
                   Nullable.Equals(ServiceBrakes, otherMotor.ServiceBrakes) &&
                   Nullable.Equals(ServiceBrakingTorque, otherMotor.ServiceBrakingTorque);
        }

        #endregion

        #region Implement IComparable

        /// <inheritdoc />
        public override int CompareTo(IMotor other)
        {
            var baseCompare = base.CompareTo(other);
            if (baseCompare != 0)
                return baseCompare;

            // Reached only after all elevator fields tie; a motor that is not an NA motor then
            // gets -1, so this motor sorts before it.
            if (!(other is IElevatorNAMotor otherMotor))
                return -1;

            if (ServiceBrakes != null)
            {
                baseCompare = ServiceBrakes.Value.CompareTo(otherMotor.ServiceBrakes);
                if (baseCompare != 0)
                    return baseCompare;
            }

            // As the last field, ServiceBrakingTorque's result is returned even when it is zero;
            // if this motor has no value, the 0 carried from the ties above is returned.
            if (ServiceBrakingTorque != null)
            {
                baseCompare = ServiceBrakingTorque.Value.CompareTo(otherMotor.ServiceBrakingTorque);
                return baseCompare;
            }

            return baseCompare;
        }
        #endregion
    }
}
