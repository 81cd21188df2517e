using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Properties;
using NLog;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Variable
{
    // The plugin minimum and maximum values are evaluated dynamically based on parameters, values and functions available at the time they are required.

    // AC mains voltage.
    // In fact, the r.m.s. input phase to phase supply voltage, this 
    // base plugin provides a best estimate of this voltage. 
    // Commander S100 does not measure the supply voltage. This 
    // means that the voltage rating is used. For dual rated drives 
    // (i.e. 400/480V) it is necessary to select the appropriate mains voltage 
    // voltage rating.
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE", 2)]
    public class AcVoltage : IDeviceVariableExtension
    {
        /// <summary>
        /// This method is included for completeness only - the plugin declared as not applicable for the previous version
        /// of the variable range.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        [Obsolete ("VM_AC_VOLTAGE Minimum is not valid.", false)]
        public decimal Minimum (IDevice device)
        {
            // Always 0. The attribute issues a warning, not an error, so callers still compile.
            return 0.0M;
        }

        /// <summary>
        /// Also obsolete with a warning only. This table covers 110, 575 and 690, which
        /// AcVoltageSet and DcVoltage do not.
        /// </summary>
        [Obsolete ("VM_AC_VOLTAGE Maximum is not valid.", false)]
        public decimal Maximum (IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.

            switch (device.Model.Voltage)
            {
                case 110:
                    return 325;
                case 200:
                    return 325;
                case 400:
                    return 650;
                case 575:
                    return 780;
                case 690:
                    return 930;
                default:
                    // Any other rating, including 100, falls through to 650, the same value as the
                    // 400 case.
                    break;
            }

            // This value can default to a big maximum value if the device is unrecognised.
            return 650;
        }
    }

    // AC supply voltage.
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET", 2)]
    public class AcVoltageSet : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method is included for completeness only - the plugin inherits the base minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            return 0.0m;
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.
            decimal maximumValue = 480;
            // Read on each call, so a change of model is picked up the next time the range is
            // evaluated.
            int voltageRating = device.Model.Voltage;

            // Ratings 100 and 200 share 240 and 400 gives 480; any other rating keeps the initial
            // 480 and logs a warning on every call.
            switch (voltageRating)
            {
                case 100:
                    maximumValue = 240;
                    break;
                case 200:
                    maximumValue = 240;
                    break;
                case 400:
                    maximumValue = 480;
                    break;
                default:
                    // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_AC_VOLTAGE_SET, using default range");
                    break;
            }

            // Power.Maximum builds on this value, so changing it also changes the power range.
            return maximumValue;
        }
    }

    // DC bus voltage.
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE", 2)]
    public class DcVoltage : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            return 0.0m;
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.
            decimal maximumValue = 830;
            int voltageRating = device.Model.Voltage;

            // Ratings 100 and 200 give 415 and 400 gives 830; any other rating keeps the initial
            // 830 and logs a warning on every call.
            switch (voltageRating)
            {
                case 100:
                    maximumValue = 415;
                    break;
                case 200:
                    maximumValue = 415;
                    break;
                case 400:
                    maximumValue = 830;
                    break;
                default:
                    // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_DC_VOLTAGE, using default range");
                    break;
            }

            return maximumValue;
        }
    }

    // Drive current.
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT", 2)]
    public class DriveCurrent : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            // Symmetric range: a full-scale current of 12.5 gives -12.5 to 12.5. Maximum runs
            // again here, so a missing model value logs its warning on this call too.
            return -Maximum(device);
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.
            decimal maximumValue = 99.99m;

            // Get the associated model value.
            if (device?.Model.Property("FullScaleCurrentKc") is IConstantValueProperty property)
            {
                // The 99.99 default is kept when the device is null, the property is missing, or
                // it is not an IConstantValueProperty.
                maximumValue = property.Value.AsDecimal;
            }
            else
            {
                // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                Log.Warn("Model value FullScaleCurrentKc does not exist, cannot evaluate VM_DRIVE_CURRENT, using default range");
            }

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref maximumValue, 99.99m, 0.0m);

            return maximumValue;
        }
    }

    // Speed loop frequency reference
    [DeviceVariableMetadataAttributes("VM_FREQUENCY_REFERENCE", 2)]
    public class Frequency : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            // Before doing anything else, get the corrisponding value for the drive rating.
            decimal minimumValue = -300;
            // The same MaxReferenceClamp parameter drives both ends, so the range is symmetric: a
            // clamp of 50 gives -50 to 50. A null device falls back to -300 instead of throwing.
            IParameter maxReferenceClampParameter = device?.Parameter("MaxReferenceClamp");

            // Set a default maximum frequency of 300 Hz.
            if (maxReferenceClampParameter != null && maxReferenceClampParameter.Value.StatusOk)
            {
                // The warning branch below also runs when the parameter exists but its value
                // status is not OK.
                minimumValue = -maxReferenceClampParameter.Value.AsDecimal;
            }
            else
            {
                // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_FREQUENCY_REFERENCE, using default range");
            }

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref minimumValue, 300, -300);

            return minimumValue;
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.
            decimal maximumValue = 300;
            // A missing parameter, a value without OK status or a null device all keep 300 and log
            // the warning.
            IParameter maxReferenceClampParameter = device?.Parameter("MaxReferenceClamp");

            // Set a default maximum frequency of 300 Hz.
            if (maxReferenceClampParameter != null && maxReferenceClampParameter.Value.StatusOk)
            {
                maximumValue = maxReferenceClampParameter.Value.AsDecimal;
            }
            else
            {
                // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_FREQUENCY_REFERENCE, using default range");
            }

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref maximumValue, 300, 0);

            return maximumValue;
        }
    }

    // Motor current.
    // Note: This variable defines the motor current as a percentage of motoring full scale current (overload) consumed by the load.
    // This is derived from the rated full load power factor.
    [DeviceVariableMetadataAttributes("VM_MOTOR_CURRENT", 2)]
    public class MotorCurrent : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            return 0.0m;
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corrisponding value for the drive rating.
            decimal maximumValue = 1000;
            // RatedPowerFactor must exist with an OK value; otherwise the maximum stays at 1000
            // and a warning is logged.
            IParameter ratedPowerFactor = device?.Parameter("RatedPowerFactor");

            // Maximum is 100 * sqrt(1.5² - (1 - pf²)) / pf. The root's argument is 1.25 + pf²,
            // never negative. A power factor of 0.85 gives 100 * sqrt(1.9725) / 0.85 = about
            // 165.23, and 1.0 gives 150. A power factor of 0 keeps the default maximum and logs
            // the warning.
            if (ratedPowerFactor != null && ratedPowerFactor.Value.StatusOk && ratedPowerFactor.Value.AsDouble != 0)
            {
                // Set local variables
                double ratedPowerFactorValue = ratedPowerFactor.Value.AsDouble;

                // Get the calculation right using double but call it a decimal.
                maximumValue = (decimal)(100.0 * Math.Sqrt(Math.Pow(1.5, 2) - (1 - Math.Pow(ratedPowerFactorValue, 2))) / ratedPowerFactorValue);
            }
            else
            {
                // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                Log.Warn("Parameter RatedPowerFactor does not exist, cannot evaluate VM_MOTOR_CURRENT, using default range");
            }

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref maximumValue, 1000, 0);

            return maximumValue;
        }
    }

    // Power.
    [DeviceVariableMetadataAttributes("VM_POWER", 2)]
    public class Power : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            // Negated maximum, so power is symmetric about zero.
            return -Maximum(device);
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            decimal maximumValue = 0.0m;
            // Built from the supply voltage and drive current maxima, so a change to either plugin
            // changes this range, and their warnings are logged again from here.
            AcVoltageSet supplyVoltage = new AcVoltageSet();
            DriveCurrent driveCurrent = new DriveCurrent();

            // 3^(1/2) is included in this calculation.
            maximumValue = 1.73205m * (supplyVoltage.Maximum(device)) * (driveCurrent.Maximum(device)) / 1000;

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref maximumValue, 99.99m, 0.0m);

            // sqrt(3) * voltage * current / 1000; for example 480 and 10 give 1.73205 * 480 * 10 /
            // 1000 = 8.31384.
            return maximumValue;
        }
    }

    // Rated current.
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT", 2)]
    public class RatedCurrent : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            return 0.0m;
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Before doing anything else, get the corresponding value for the drive rating.
            decimal maximumValue = 99.99m;

            // Get the associated model value.
            if (device?.Model.Property("HDDriveRatedCurrentA") is IConstantValueProperty property)
            {
                // The 99.99 default is kept when the device is null, or HDDriveRatedCurrentA is
                // missing or is not an IConstantValueProperty.
                maximumValue = property.Value.AsDecimal;
            }
            else
            {
                // Value not expected, we do not know what to do so we will default to the largest maximum value (not ideal).
                Log.Warn("Model value HDDriveRatedCurrentA does not exist, cannot evaluate VM_RATED_CURRENT, using default range");
            }

            // Finally, range check the value found.
            MathsExtensions.Clamp(ref maximumValue, 99.99m, 0.0m);

            return maximumValue;
        }
    }

    // Torque current
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT", 2)]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        /// <summary>
        /// For logging errors.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This method calculates a dynamic minimum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns minimum value.</returns>
        public decimal Minimum(IDevice device)
        {
            // Negated maximum, so torque current is symmetric about zero.
            return -Maximum(device);
        }

        /// <summary>
        /// This method calculates a dynamic maximum value.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns maximum value.</returns>
        public decimal Maximum(IDevice device)
        {
            // Shares the motor-current maximum, so both ranges depend on RatedPowerFactor; a power
            // factor of 1.0 gives -150 to 150.
            MotorCurrent motorCurrent = new MotorCurrent();

            return motorCurrent.Maximum(device);
        }
    }
}
