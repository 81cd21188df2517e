/*
 * Represents a thermistor temperature feedback entry in the motor database, built through the base
 * class from a database entry builder. It reports a fixed entry type and exposes five decimal
 * thermistor settings. Parameter equality looks only at those settings, while sort order uses
 * thermistor type, then model, then manufacturer.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Feedback;


namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Thermistor Motor Feedback Class
    /// </summary>
    public class ThermistorMotorFeedback : MotorFeedback, IThermistorMotorFeedback
    {
        /// <summary>
        /// Fixed value, so every instance is classed as temperature feedback whatever the builder
        /// holds.
        /// </summary>
        public override DatabaseEntryType Type
        {
            get { return DatabaseEntryType.TempFeedback; }
        }

        public decimal ThermistorType { get; }
        public decimal TripThreshold { get; }
        public decimal ResetThreshold { get; }
        public decimal FaultDetect { get; }
        public decimal MaximumReferenceClamp { get; }

        #region Implementation of IMotorFeedback

        internal ThermistorMotorFeedback(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }
        /// <summary>
        /// Any object that does not implement IThermistorMotorFeedback gives false; otherwise the
        /// five values must match exactly, and model and manufacturer are ignored.
        /// </summary>
        public override bool ParametersEqual(object other)
        {
            var otherMotorFeedback = other as IThermistorMotorFeedback;

            if(otherMotorFeedback == null)
            {
                return false;
            }

            return this.ThermistorType == otherMotorFeedback.ThermistorType
                && this.TripThreshold == otherMotorFeedback.TripThreshold
                && this.ResetThreshold == otherMotorFeedback.ResetThreshold
                && this.FaultDetect == otherMotorFeedback.FaultDetect
                && this.MaximumReferenceClamp == otherMotorFeedback.MaximumReferenceClamp;
        }

        #endregion
        #region Implemenation of IComparable

        /// <summary>
        /// Sorts by thermistor type first, so type 1 comes before type 2 whatever the names; ties
        /// fall to model, then manufacturer, compared ignoring case with the invariant culture, so
        /// "ABC" and "abc" tie. Thresholds play no part.
        /// </summary>
        public int CompareTo(IThermistorMotorFeedback other)
        {
            var compareVal = this.ThermistorType.CompareTo(other.ThermistorType);

            if (compareVal != 0)
                return compareVal;

            compareVal = String.Compare(this.Model, other.Model, StringComparison.InvariantCultureIgnoreCase);

            if (compareVal != 0)
                return compareVal;

            compareVal = String.Compare(this.Manufacturer, other.Manufacturer, StringComparison.InvariantCultureIgnoreCase);

            return compareVal;
        }

        #endregion
    }
}
