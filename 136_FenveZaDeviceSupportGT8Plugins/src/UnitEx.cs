/*
 * Extension methods on IDevice that decide whether the drive runs in linear units and copy display
 * strings from one unit to another. IsLinear builds on SupportsLinear and then reads the menu 3
 * sensorless and feedback parameters. UnitConversion uses both IsLinear and ConvertUnit when it
 * resolves a general unit to a concrete one.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System.Linq;

namespace FenveZa.DeviceSupport.GT8.Plugins
{
    internal static class UnitEx
    {
        /// <summary>
        /// This method will return a linear parameter if supported by the device. It will return false if the device is a servo or rpm values are not defined in menu 1.
        /// The device may normally support linear but "LinearSpeedSelect" is false and in this case the method will return false.
        /// </summary>
        internal static bool SupportsLinear(this IDevice device, out IParameter linearSelect)
        {
            linearSelect = null;

            // A device classified as a servo is never treated as linear, whatever its parameters
            // say.
            if (device.Classifier.IsOneOf(Products.Servo))
                return false;

            // An RFC mode is recognised by a case-insensitive match on the mode name. In any other
            // mode linearSelect stays null and false is returned.
            if (device.Mode.Name.ToLowerInvariant().Contains("rfc"))
                linearSelect = device.Menu(1)?.Parameter("LinearSpeedSelect");
            return linearSelect != null;
        }

        /// <returns>true when the mode is RFC and LinearSpelect is true</returns>
        internal static bool IsLinear(this IDevice device)
        {
            bool ret = false;

            if (device.SupportsLinear(out IParameter linearSelect))
            {
                PValue linearValue = linearSelect.Value;

                if (linearValue.AsBool)
                {
                    IMenu motorcontrol = device.Menu(3);
                    PValue sensorlessMode = motorcontrol.Parameter("SensorlessModeActive").Value;

                    // With sensorless mode active the result is false, whatever the feedback flags
                    // say.
                    if (!sensorlessMode.AsBool)
                    {
                        PValue feedbackSelector = motorcontrol.Parameter("MotorControlFbck").Value;

                        // An even MotorControlFbck value selects the P1 feedback flag and an odd
                        // one selects P2. For example, 0 or 2 read P1LinearFeedback, while 1 or 3
                        // read P2LinearFeedback.
                        if (feedbackSelector.AsInt % 2 == 0)
                        {
                            PValue linearFeedback = motorcontrol.Parameter("P1LinearFeedback").Value;

                            if (linearFeedback.AsBool)
                                ret = true;
                        }
                        else
                        {
                            PValue linearFeedback = motorcontrol.Parameter("P2LinearFeedback").Value;

                            if (linearFeedback.AsBool)
                                ret = true;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies each string property of the source unit onto the target's property of the same
        /// name. Target properties with no match, or of another kind, are left alone. Returns true
        /// once both units are found, even if nothing was copied. Returns false when either index
        /// is missing from UnitsDictionary or the device lacks plugin support.
        /// </summary>
        internal static bool ConvertUnit(this IDevice device, long targetIndex, long sourceIndex)
        {
            bool ret = false;

            if (device is IDevicePluginSupport deviceSupport)
            {
                if (deviceSupport.UnitsDictionary.TryGetValue(sourceIndex, out IUnit source))
                {
                    if (deviceSupport.UnitsDictionary.TryGetValue(targetIndex, out IUnit target))
                    {
                        foreach (IProperty property in source.Properties)
                        {
                            if (property is IStringProperty stringProperty)
                            {
                                string propertyName = stringProperty.Name;
                                if (target.Property(propertyName) is IStringProperty destination)
                                    destination.Value = stringProperty.Value;
                            }
                        }
                        ret = true;
                    }
                }
            }
            return ret;
        }
    }
}
