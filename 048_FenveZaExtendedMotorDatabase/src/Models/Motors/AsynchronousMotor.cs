/*
 * Models a motor entry that never reports itself as permanent magnet and adds three values to the
 * base Motor. Frequency and PowerFactor are read from and written to parameter entries named
 * "RatedFrequency" and "RatedPowerFactor". TorqueNominal is a named numeric item. Each setter
 * writes through EntryModifier and raises a property change only when that call returns true.
 * ParametersEqual and CompareTo run the base comparison first and then check the three values in a
 * fixed order. ToString appends the three values after the base text.
 */
#pragma warning disable CS0618
using System;
using System.Text;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Mechanical.Motors;

#pragma warning restore CS0618

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <inheritdoc cref="IAsynchronousMotor"/>
    public class AsynchronousMotor : Motor, IAsynchronousMotor
    {
        #region Public properties

        /// <inheritdoc/>
        public override DatabaseEntryType Type => DatabaseEntryType.AsynchronousMotors;

        /// <inheritdoc/>
        public override bool IsPermanentMagnet
        {
            get
            {
                // Constant for this type, whatever entries the motor holds.
                return false;
            }
        }

        /// <inheritdoc/>
        [ParameterMapping("RatedFrequency")]
        public decimal? Frequency
        {
            get
            {
                // A missing "RatedFrequency" entry yields null instead of an error, so callers
                // must handle an absent frequency.
                if (!TryFindParameterEntry("RatedFrequency", out var parameterItem))
                {
                    return default;
                }

                return parameterItem.Value;
            }

            set
            {
                // The setter passes both the property name and the parameter name, and it notifies
                // only when AddParameterItem reports success.
                if (EntryModifier.AddParameterItem("Frequency", "RatedFrequency", value))
                {
                    OnPropertyChanged("Frequency");
                }
            }
        }

        /// <inheritdoc/>
        public decimal? TorqueNominal
        {
            get
            {
                // Unlike Frequency and PowerFactor, this value is a plain named numeric item and
                // has no parameter mapping.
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
        [ParameterMapping("RatedPowerFactor")]
        public decimal? PowerFactor
        {
            get
            {
                if (!TryFindParameterEntry("RatedPowerFactor", out var parameterItem))
                {
                    return default;
                }

                return parameterItem.Value;
            }

            set
            {
                if (EntryModifier.AddParameterItem("PowerFactor", "RatedPowerFactor", value))
                {
                    OnPropertyChanged("PowerFactor");
                }
            }
        }
        #endregion

        #region Constructors

        internal AsynchronousMotor(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        #endregion

        #region Public methods

        /// <inheritdoc/>
        public override bool ParametersEqual(object other)
        {
            // A motor of another kind is never parameter-equal, so the base check is skipped for
            // it.
            if (!(other is IAsynchronousMotor otherAsynchronousMotor))
            {
                return false;
            }

            return base.ParametersEqual(other)
                && Frequency == otherAsynchronousMotor.Frequency
                && TorqueNominal == otherAsynchronousMotor.TorqueNominal
                && PowerFactor == otherAsynchronousMotor.PowerFactor;
        }

        /// <inheritdoc/>
        public override int CompareTo(IMotor other)
        {
            // Base ordering takes priority, and these fields only break ties.
            int result = base.CompareTo(other);
            if (result is not 0)
            {
                return result;
            }

            if (other is not IAsynchronousMotor castObject)
            {
                // Any non-asynchronous motor that ties on the base fields sorts after this one.
                return -1;
            }

            // NOTE: Tests FOR EQUALITY BEFORE RELATIVE ORDER (greater then, less than, etc).
            if (Frequency != null)
            {
                // A null Frequency on this side skips the field entirely. When only the other
                // value is null, decimal.CompareTo(object) returns 1, so 50 against null gives 1,
                // while null against 50 moves on to TorqueNominal.
                result = Frequency.Value.CompareTo(castObject.Frequency);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (TorqueNominal != null)
            {
                result = TorqueNominal.Value.CompareTo(castObject.TorqueNominal);
                if (result is not 0)
                {
                    return result;
                }
            }

            if (PowerFactor != null)
            {
                result = PowerFactor.Value.CompareTo(castObject.PowerFactor);
                // PowerFactor is the last key, so its result is returned as it is, including 0.
                return result;
            }

            // The result is 0 here, because every earlier branch that found a difference has
            // already returned.
            return result;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The base text comes first. A null value prints as an empty string after the colon.
            var builder = new StringBuilder(base.ToString());
            builder.AppendLine($"Frequency : {Frequency}");
            builder.AppendLine($"Torque Nominal : {TorqueNominal}");
            builder.AppendLine($"Power Factor : {PowerFactor}");

            return builder.ToString();
        }

        #endregion
    }
}
