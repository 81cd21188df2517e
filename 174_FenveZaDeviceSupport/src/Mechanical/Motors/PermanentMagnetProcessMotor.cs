/*
 * Defines a permanent magnet process motor that adds sensorless current, over-current trip level,
 * Ke, switching frequency, voltage headroom and a thermal time constant to the base motor's
 * fields. Each value follows the base pattern: a nullable getter over a named item and a setter
 * that notifies only on change. Equality and ordering first defer to the base motor and then
 * compare these extra values in a fixed order.
 */
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    /// <summary>
    /// Represents a permanent magnet process motor.
    /// </summary>
    public class PermanentMagnetProcessMotor : Motor, IPermanentMagnetProcessMotor
    {
        public override MechanicalDeviceType Type => MechanicalDeviceType.PMProcessMotors;

        /// <summary>
        /// Gets whether the motor is a permanent magnet motor.
        /// </summary>
        public override bool IsPermanentMagnet => true;

#region Parameters
        public decimal? CurrentNominalSensorless
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName("CurrentNominal_Sensorless", out item))
                    return null;

                return item.Value;
            }
            set
            {
                // Stored as a numeric item, which the getter reads under the same name.
                if (AddNumericItem("CurrentNominal_Sensorless", value))
                    OnPropertyChanged(nameof(CurrentNominalSensorless));
            }
        }

        [ParameterMapping("OverCurrentTripLevelRated")]
        public decimal? OverCurrentPercentage
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Read under the item name OverCurrentPercentage, which the setter supplies as its
                // first argument alongside the OverCurrentTripLevelRated parameter name.
                if (!TryFindEntryItemByName("OverCurrentPercentage", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(OverCurrentPercentage), "OverCurrentTripLevelRated", value))
                    OnPropertyChanged(nameof(OverCurrentPercentage));
            }
        }

        [ParameterMapping("Ke")]
        public decimal? Ke
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Unlike its neighbours, Ke is found through the parameter lookup rather than by
                // item name.
                if (!TryFindParameterEntry("Ke", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(Ke), "Ke", value))
                    OnPropertyChanged(nameof(Ke));
            }
        }

        [SwitchingFrequencyMapping]
        public decimal? SwitchingFrequency
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // The item name SwitchingFreqency is spelt the same way in the getter and the
                // setter, so changing one spelling alone would stop the value from being read
                // back.
                if (!TryFindEntryItemByName("SwitchingFreqency", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem("SwitchingFreqency", "MaxSwitchingFrequency", value))
                    OnPropertyChanged(nameof(SwitchingFrequency));
            }
        }

        [ParameterMapping("VoltageHeadroom")]
        public decimal? VoltageHeadroom
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindEntryItemByName("VoltageHeadroom", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(VoltageHeadroom), "VoltageHeadroom", value))
                    OnPropertyChanged(nameof(VoltageHeadroom));
            }
        }

        [ParameterMapping("MotorThermalTimeConstant1")]
        public decimal? MotorThermalTimeConstant1
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindEntryItemByName("MotorThermalTimeConstant1", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(MotorThermalTimeConstant1), "MotorThermalTimeConstant1", value))
                    OnPropertyChanged(nameof(MotorThermalTimeConstant1));
            }
        }

#endregion
        internal PermanentMagnetProcessMotor(MechanicalDeviceBuilder builder)
            : base(builder)
        { }

        public override bool ParametersEqual(object other)
        {
            var motor = other as IPermanentMagnetProcessMotor;
            if (motor == null)
                return false;

            // Nullable comparisons treat two missing values as equal and a missing value against a
            // present one as different; any motor that is not a process motor is unequal.
            if (base.ParametersEqual(motor)
            && CurrentNominalSensorless == motor.CurrentNominalSensorless
            && OverCurrentPercentage == motor.OverCurrentPercentage
            && Ke == motor.Ke
            && SwitchingFrequency == motor.SwitchingFrequency
            && VoltageHeadroom == motor.VoltageHeadroom
            && MotorThermalTimeConstant1 == motor.MotorThermalTimeConstant1)
                return true;

            return false;
        }

        public override int CompareTo(IMotor other)
        {
            var result = base.CompareTo(other);
            if (result != 0)
                return result;

            // Reached only when the base item comparison ties; any other motor kind then ranks
            // this one as -1.
            if (!(other is IPermanentMagnetProcessMotor motor))
                return -1;

            // Each value is compared only when this motor has it. decimal.CompareTo on a boxed
            // null returns 1, so 1.5 against a missing value gives 1, while a missing value here
            // is skipped even if the other motor has one.
            if (CurrentNominalSensorless != null)
            {
                result = CurrentNominalSensorless.Value.CompareTo(motor.CurrentNominalSensorless);
                if (result != 0)
                    return result;
            }

            if (OverCurrentPercentage != null)
            {
                result = OverCurrentPercentage.Value.CompareTo(motor.OverCurrentPercentage);
                if (result != 0)
                    return result;
            }

            if (Ke != null)
            {
                result = Ke.Value.CompareTo(motor.Ke);
                if (result != 0)
                    return result;
            }

            if (SwitchingFrequency != null)
            {
                result = SwitchingFrequency.Value.CompareTo(motor.SwitchingFrequency);
                if (result != 0)
                    return result;
            }

            if (VoltageHeadroom != null)
            {
                result = VoltageHeadroom.Value.CompareTo(motor.VoltageHeadroom);
                if (result != 0)
                    return result;
            }

            // The last check returns its result without an early exit, so fully equal values end
            // at 0.
            if (MotorThermalTimeConstant1 != null)
            {
                result = MotorThermalTimeConstant1.Value.CompareTo(motor.MotorThermalTimeConstant1);
            }

            return result;
        }
    }
}
