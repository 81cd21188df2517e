using System;
using FenveZa.Common.Extensions;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using NLog;
using DataConverters = FenveZa.DeviceSupport.Mechanical.DataConverters;

namespace FenveZa.DeviceSupport.Mechanical.Motors.Custom
{
    /// <summary>
    /// The Custom Hybrid Process Motor
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Mechanical.Motors.HybridProcessMotor" />
    /// <seealso cref="FenveZa.Mechanical.Motors.Custom.IHybridProcessCustomMotor" />
    public class CustomHybridProcessMotor : HybridProcessMotor, IHybridProcessCustomMotor
    {
        //=================================================
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomHybridProcessMotor"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal CustomHybridProcessMotor(MechanicalDeviceBuilder builder) : base(builder) { }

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
            // The base comparison decides the order first, and the custom checks only break a tie.
            var base_ret = base.CompareTo(other);
            if (base_ret != 0) { return base_ret; }

            // When the base fields tie, a catalogue motor sorts ahead of this custom one, so
            // user-defined variants come after catalogue entries.
            if (!(other is ICustomMotor)) { return -1; }

            // Any other custom kind also sorts ahead. Two differing custom kinds each return -1
            // against the other, so the ordering is not symmetric.
            if (!(other is IHybridProcessCustomMotor)) { return -1; }

            // Both motors are custom hybrid process motors with equal base fields, so this is
            // zero.
            return base_ret;
        }

        #endregion
    }
}
