using System;
using FenveZa.Common.Extensions;
using FenveZa.DeviceSupport.Mechanical.DataConverters;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using NLog;

namespace FenveZa.DeviceSupport.Mechanical.Motors.Custom
{
    /// <summary>
    /// The custom elevator NA motor.
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Mechanical.Motors.ElevatorNAMotor" />
    /// <seealso cref="FenveZa.Mechanical.Motors.Custom.IElevatorNACustomMotor" />
    public class CustomElevatorNAMotor : ElevatorNAMotor, IElevatorNACustomMotor
    {
        //=================================================
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomElevatorNAMotor"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal CustomElevatorNAMotor(MechanicalDeviceBuilder builder) : base(builder) { }

        #endregion

        //=================================================
        #region IComparable

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings:
        /// Value
        /// Meaning
        /// Less than zero
        /// This instance precedes <paramref name="other" /> in the sort order.
        /// Zero
        /// This instance occurs in the same position in the sort order as <paramref name="other" />.
        /// Greater than zero
        /// This instance follows <paramref name="other" /> in the sort order.
        /// </returns>
        public override int CompareTo(IMotor other)
        {
            // A non-zero base result decides the order, and the custom checks run only when the
            // base fields tie.
            var base_ret = base.CompareTo(other);
            if (base_ret != 0) { return base_ret; }

            // When the base fields tie, a catalogue motor sorts ahead of this custom one, so
            // user-defined variants follow catalogue entries.
            if (!(other is ICustomMotor)) { return -1; }

            // A custom motor of a different custom kind sorts ahead as well. Two mismatched custom
            // kinds each return -1 against the other.
            if (!(other is IElevatorNACustomMotor)) { return -1; }

            // Both motors are custom elevator NA motors with equal base fields, so this is zero.
            return base_ret;
        }

        #endregion
    }
}
