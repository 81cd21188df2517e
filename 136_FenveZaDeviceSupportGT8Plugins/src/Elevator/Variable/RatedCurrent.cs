/*
 * Bounds a rated current variable from 0 up to the drive model's "NDDriveRatedCurrentA" property.
 * That property is used when it is a positive constant value, or else parsed when it is a
 * non-empty string. Without a model, or when neither form applies, the ceiling stays at 99999.999.
 */
using System;
using System.Globalization;

using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT", 0, new int[] {8, 9, 33, 70})]
    public class RatedCurrent : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal refValue = 99999.999M;
            if (device.Model != null)
            {
                // A constant of 0 or below is skipped and the string form is tried next. The
                // property is looked up a second time for that test.
                if (device.Model.Property("NDDriveRatedCurrentA") is IConstantValueProperty quickMaximumSpeedReference && (double) quickMaximumSpeedReference.Value > 0)
                {
                    refValue = quickMaximumSpeedReference.Value.AsDecimal;
                }
                else if (device.Model.Property("NDDriveRatedCurrentA") is IStringProperty defaultMaximumSpeed && !string.IsNullOrEmpty(defaultMaximumSpeed.Value))
                {
                    // Convert.ToDecimal uses the invariant culture and throws FormatException on
                    // non-numeric text.
                    refValue = Convert.ToDecimal(defaultMaximumSpeed.Value, CultureInfo.InvariantCulture);
                }

                refValue.Clamp(99999.999M, 0);
            }

            return refValue;
        }

        #endregion
    }
}
