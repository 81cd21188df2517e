/*
 * Decides whether a hybrid process motor paired with one of the listed drive products gets a fixed
 * set of parameter values, builds that set as a name-to-value dictionary, and writes each value
 * into the device's parameters. ApplyFixedParameterValues and GetParametersToUpdate each call
 * HasFixedParameters on their own, so for any other pairing nothing is written and the dictionary
 * is empty. The GT8 classifier list is tested before the F600, F300 and H300 codes. Within the GT8
 * branch, the RfcFbckMode parameter read from the accessor picks between two extra sets of values.
 */
using FenveZa.Devices;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.BaseDriveSettings
{
    /// <summary>
    /// Applies parameter settings for Hybrid motors and core products.
    /// </summary>
    internal static class HybridMotorFixedParameters
    {
        /// <summary>
        /// Gets an array of supported GT8 drives.
        /// </summary>
        static int[] SupportedGT8Drives { get; } = new int[]
        {
            1, 2, 3, 31, 32, 24, 25, 26, 27, 28,
        };

        /// <summary>
        /// Checks for Hybrid motor and core products.
        /// Matching Hybrid motor and core products return True.
        /// All other combinations return False.
        /// </summary>
        internal static bool HasFixedParameters(IDevice device, IMotor motor)
        {
            // The null check must come first, because IsGT8Applicable reads device.Classifier
            // without a null-conditional; short-circuiting keeps a null device from reaching it.
            return device != null &&
                   motor is IHybridProcessMotor && IsCoreProduct(device);
        }

        /// <summary>
        /// Apply parameter settings for Hybrid motors and core products.
        /// </summary>
        internal static void ApplyFixedParameterValues(
            IDevice device, IMotor motor, IDeviceParameterAccessor source)
        {
            bool applyHybridMotorSettings =
                HasFixedParameters(device, motor);

            if (applyHybridMotorSettings)
            {
                Dictionary<string, PValue> paramsToUpdate =
                    GetParametersToUpdate(device, motor, source);
                // Names that the accessor does not expose, or that are hidden, are skipped without
                // any error, so a drive without a given parameter simply keeps its current
                // settings.
                foreach (var paramToValue in paramsToUpdate)
                {
                    // A null source gives a null parameter here, so every entry is skipped rather
                    // than throwing.
                    var parameter = source?.Parameter(paramToValue.Key);
                    bool isParameterVisible =
                        parameter != null && parameter.Visible;

                    if (isParameterVisible)
                    {
                        var value = paramToValue.Value;
                        // Both limits are compared as doubles. For example, if the maximum of
                        // MotorCurrentLimit is 100, the fixed 120 is written as 100. The minimum
                        // check runs only when the value is not above the maximum.
                        if ((double)value > (double)parameter.Maximum)
                        {
                            value = parameter.Maximum;
                        }
                        else if ((double)value < (double)parameter.Minimum)
                        {
                            value = parameter.Minimum;
                        }

                        parameter.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Calculate parameter settings for Hybrid motors and core products.
        /// </summary>
        internal static Dictionary<string, PValue>
            GetParametersToUpdate(
            IDevice device, IMotor motor, IDeviceParameterAccessor source)
        {
            // The dictionary is filled only on the hybrid-and-core-product path; otherwise it is
            // returned empty.
            var paramsToUpdate = new Dictionary<string, PValue>();
            if (HasFixedParameters(device, motor))
            {
                // Dictionary.Add throws on a duplicate key. Each path adds every name once, and
                // the single later change to an existing key goes through the indexer.
                paramsToUpdate.Add(
                    "SensorlessModeFilter", new PValue(4));
                paramsToUpdate.Add(
                    "P1ThermistorFaultDetect", new PValue(0));
                paramsToUpdate.Add(
                    "MotorCurrentLimit", new PValue(120));
                paramsToUpdate.Add(
                    "RegCurrentLimit", new PValue(120));
                paramsToUpdate.Add(
                    "SymmCurrentLimit", new PValue(120));
                paramsToUpdate.Add(
                    "ThermalProtectionMode", new PValue(4));
                paramsToUpdate.Add(
                    "UserCurrentMaxScale", new PValue(120));
                paramsToUpdate.Add(
                    "MaxSwitchingFrequency", new PValue(1));
                paramsToUpdate.Add(
                    "EnableHighSpeedMode", new PValue(2));
                paramsToUpdate.Add(
                    "FluxControlGain", new PValue(0.1m)); // 0.1
                paramsToUpdate.Add(
                    "MinimumSwFrequency", new PValue(1));
                paramsToUpdate.Add(
                    "VoltageHeadroom", new PValue(5));
                paramsToUpdate.Add(
                    "SaliencyTorqueControl", new PValue(3));
                paramsToUpdate.Add(
                    "InvertedSaturationCharacteristic", new PValue(1));
                paramsToUpdate.Add(
                    "LowSpeedSensorlessModeCurrent", new PValue(60));
                paramsToUpdate.Add(
                    "StopMode", new PValue(1));

                // Because this is an if/else-if, a device whose classifier matched both lists
                // would get only the GT8 values.
                if (IsGT8Applicable(device))
                {
                    paramsToUpdate.Add(
                        "RampRateUnits", new PValue(1));
                    paramsToUpdate.Add(
                        "AccelRate1", new PValue(20));
                    paramsToUpdate.Add(
                        "DecelRate1", new PValue(20));
                    paramsToUpdate.Add(
                        "SpeedCtlKp1", new PValue(0.03m));
                    paramsToUpdate.Add(
                        "SpeedCtlKi1", new PValue(0.1m));
                    paramsToUpdate.Add(
                        "CurrentRefFilter1Tc", new PValue(1));
                    paramsToUpdate.Add(
                        "AnalogueInput3Mode", new PValue(7));

                    // In sensorless feedback mode the zero-speed hold and low-speed mode are
                    // turned off, and FluxControlGain keeps 0.1.
                    if (IsSensorLess(source))
                    {
                        paramsToUpdate.Add(
                            "P1ErrorDetectionLevel", new PValue(0));
                        paramsToUpdate.Add(
                            "RfcLowSpeedMode", new PValue(0));
                        paramsToUpdate.Add(
                            "HoldZeroSpeed", new PValue(0));
                    }
                    else
                    {
                        // The indexer replaces the earlier 0.1 with 1. Using Add here would throw,
                        // because the key already exists.
                        paramsToUpdate["FluxControlGain"] =
                            new PValue(1); // 1
                        paramsToUpdate.Add(
                            "HoldZeroSpeed", new PValue(1)); // 1
                    }
                }
                else if (
                    IsF600(device) ||
                    IsF300(device) || IsH300(device))
                {
                    // These products get no ramp or speed-loop gains. Analogue input 2 is
                    // configured instead of input 3.
                    paramsToUpdate.Add(
                        "CurrentRefFilter1Tc", new PValue(1));
                    paramsToUpdate.Add(
                        "RfcLowSpeedMode", new PValue(0));
                    paramsToUpdate.Add(
                        "HoldZeroSpeed", new PValue(0));
                    paramsToUpdate.Add(
                        "AnalogueInput2Mode", new PValue(7));
                    paramsToUpdate.Add(
                        "AnalogueInput2Destination", new PValue(0));
                }
            }

            return paramsToUpdate;
        }

        /// <summary>
        /// Treats RfcFbckMode values 1 and 3 as sensorless. It returns false when the source is
        /// null, the parameter is absent or it is hidden, so those cases take the non-sensorless
        /// branch.
        /// </summary>
        static bool IsSensorLess(IDeviceParameterAccessor source)
        {
            var sensorLess = source?.Parameter("RfcFbckMode");
            bool isParameterVisible =
                sensorLess != null && sensorLess.Visible;

            if (isParameterVisible)
            {
                return sensorLess.Value.AsInt == 1 ||
                    sensorLess.Value.AsInt == 3;
            }

            return false;
        }

        static bool IsCoreProduct(IDevice device)
        {
            // The same four checks choose the branch in GetParametersToUpdate, so any device
            // accepted here lands in exactly one of its two product branches.
            return
                IsGT8Applicable(device) ||
                IsF600(device) || IsF300(device) || IsH300(device);
        }

        static bool IsF600(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, 23);
        }

        static bool IsF300(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, 11);
        }

        static bool IsH300(IDevice device)
        {
            return Products.IsOneOf(device?.Classifier, 10);
        }

        static bool IsGT8Applicable(IDevice device)
        {
            // Succeeds when the classifier matches any code in SupportedGT8Drives. The device is
            // dereferenced directly, which is sound only because every caller reaches this point
            // after HasFixedParameters has rejected a null device.
            return SupportedGT8Drives.Any(
                prod => Products.IsOneOf(device.Classifier, prod));
        }
    }
}
