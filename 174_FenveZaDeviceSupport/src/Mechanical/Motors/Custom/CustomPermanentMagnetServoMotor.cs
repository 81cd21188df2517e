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
    /// The custom permanent magnet servo motor.
    /// </summary>
    public class CustomPermanentMagnetServoMotor : PermanentMagnetServoMotor, IPermanentMagnetServoCustomMotor
    {
        //=================================================
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPermanentMagnetServoMotor"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal CustomPermanentMagnetServoMotor(MechanicalDeviceBuilder builder) : base(builder)
        {
            // This runs after the base constructor, so it replaces whatever value the base set for
            // IsPhaseToPhase on every custom servo motor.
            this.IsPhaseToPhase = false;
        }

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
            // A non-zero base result is final, and the custom checks only break a tie.
            var base_ret = base.CompareTo(other);
            if (base_ret != 0) { return base_ret; }

            // When the base fields tie, a catalogue motor sorts ahead of this custom one, so
            // user-defined variants follow catalogue entries.
            if (!(other is ICustomMotor)) { return -1; }

            // Another custom kind also sorts ahead. Each side of such a pair returns -1.
            if (!(other is IPermanentMagnetServoCustomMotor)) { return -1; }

            // Both motors are custom permanent magnet servo motors with equal base fields, so this
            // is zero.
            return base_ret;
        }

        #endregion
    }
}
