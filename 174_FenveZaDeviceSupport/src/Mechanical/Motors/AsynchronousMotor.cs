using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using System;
using System.Text;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    /// <summary>
    /// Class for representing an Auynchronous (Induction) Motor.
    /// </summary>
    public class AsynchronousMotor : Motor, IAsynchronousMotor
    {
        /// <summary>
        /// Gets the type of device based on the motor flags.
        /// </summary>
        public override MechanicalDeviceType Type =>
            MechanicalDeviceType.AsynchronousMotors;

        /// <summary>
        /// Is permanent magnet always false for this motor type.
        /// </summary>
        public override bool IsPermanentMagnet => false;

        /// <summary>
        /// Gets the frequency associated with this motor instance.
        /// </summary>
        [ParameterMapping("RatedFrequency")]
        public decimal? Frequency
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Returns null when the motor has no rated frequency item.
                if (!TryFindParameterEntry(
                    "RatedFrequency", out item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                // The property change is raised only when AddParameterItem reports that the item
                // was changed.
                if (AddParameterItem("Frequency", "RatedFrequency", value))
                {
                    OnPropertyChanged("Frequency");
                }
            }
        }

        /// <summary>
        /// Gets the torque nominal (N.m) associated with this
        /// motor instance.
        /// </summary>
        public decimal? TorqueNominal
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName(
                    "TorqueNominal", out item))
                {
                    return null;
                }

                return item.Value;
            }
            set
            {
                if (AddNumericItem("TorqueNominal", value))
                {
                    OnPropertyChanged("TorqueNominal");
                }
            }
        }

        /// <summary>
        /// Gets the Power Factor associated with this motor.
        /// </summary>
        [ParameterMapping("RatedPowerFactor")]
        public decimal? PowerFactor
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindParameterEntry(
                    "RatedPowerFactor", out item))
                {
                    return null;
                }

                return item.Value;
            }
            
            set
            {
                if (AddParameterItem(
                    "PowerFactor", "RatedPowerFactor", value))
                {
                    OnPropertyChanged("PowerFactor");
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the 
        /// <see cref="AsynchronousMotor" /> class.
        /// </summary>
        /// <param name="builder">The instance of 
        /// <see cref="MechanicalDeviceBuilder" /> containing all
        /// of the data used to create instance of type 
        /// <see cref="IMechanicalDevice" />.</param>
        internal AsynchronousMotor(MechanicalDeviceBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// Check for equality between this instance and the given
        /// <paramref name="other" /> instance.
        /// </summary>
        /// <param name="other">The other instance of type
        /// <see cref="object" /> to compare to this instance.</param>
        /// <returns>True if equal; false otherwise.</returns>
        public override bool ParametersEqual(object other)
        {
            // Equality requires the other object to be an asynchronous motor as well as passing
            // the base comparison.
            var im = other as IAsynchronousMotor;

            if (im == null)
            {
                return false;
            }

            return base.ParametersEqual(other) &&
                Frequency == im.Frequency &&
                TorqueNominal == im.TorqueNominal &&
                PowerFactor == im.PowerFactor;
        }

        /// <summary>
        /// Compare this instance with the given <paramref name="other" />
        /// instance for order.
        /// </summary>
        /// <param name="other">The other instance of type 
        /// <see cref="IMotor" /> to compare to this instance.</param>
        /// <returns>0 if the instances are considered equal, -1 if
        /// this instance is considered to preceed the <paramref name="other" />
        /// instance, and 1 if this instance is considered to succeed the
        /// <paramref name="other" /> instance.</returns>
        public override int CompareTo(IMotor other)
        {
            var result = base.CompareTo(other);

            if (result != 0)
            {
                return result;
            }

            var am  = other as IAsynchronousMotor;
            if (am == null)
            {
                // Non-asynchronous motors with equal base data sort after this one.
                return -1;
            }

            // A null property on this motor skips that comparison, so ordering is not symmetric
            // when only one side has the value.
            if (Frequency != null)
            {
                result = Frequency.Value.CompareTo(am.Frequency);
                if (result != 0)
                {
                    return result;
                }
            }

            if (TorqueNominal != null)
            {
                result = TorqueNominal.Value.CompareTo(am.TorqueNominal);
                if (result != 0)
                {
                    return result;
                }
            }

            if (PowerFactor != null)
            {
                result = PowerFactor.Value.CompareTo(am.PowerFactor);
                // Power factor is the last key, so its result is returned directly.
                return result;
            }

            return result;
        }

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            StringBuilder bldr = new StringBuilder(base.ToString());
            bldr.AppendLine($"Frequency : {Frequency}");
            bldr.AppendLine($"Torque Nominal : {TorqueNominal}");
            bldr.AppendLine($"Power Factor : {PowerFactor}");
            return bldr.ToString();
        }
    }
}
