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
    /// The custom elevator motor.
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Mechanical.Motors.ElevatorMotor" />
    /// <seealso cref="FenveZa.Mechanical.Motors.Custom.IElevatorCustomMotor" />
    public class CustomElevatorMotor : ElevatorMotor, IElevatorCustomMotor
    {
        //=================================================
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomElevatorMotor"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal CustomElevatorMotor(MechanicalDeviceBuilder builder) : base(builder) { }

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
            // A non-zero result from the base comparison is final, so custom motors only order
            // among themselves once the base fields match.
            var base_ret = base.CompareTo(other);
            if (base_ret != 0) { return base_ret; }

            // When the base fields tie, a catalogue motor of any kind sorts ahead of this one,
            // which puts user-defined variants after catalogue entries.
            if (!(other is ICustomMotor)) { return -1; }

            // Only a custom NA elevator motor gets here, and its own comparison puts it ahead of a
            // plain elevator motor, so this one sorts after it and the ordering is symmetric.
            if (!(other is IElevatorCustomMotor)) { return 1; }

            // Both motors are custom elevator motors with equal base fields, so this returns zero.
            return base_ret;
        }

        #endregion
    }
}
