using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Mechanical;
using System;
using System.Linq;

using Dev = FenveZa.Common.Devices;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Class for converting Rated Current parameter to Industrial Motor
    /// database table. Handles the special case where some motors have
    /// multiple entries for rated currents with the onus of using the
    /// correct parameter is placed on either the user or some other logic.
    /// </summary>
    public class RatedCurrentConversion : ParameterMappingConverterBase
    {
        /// <summary>
        /// Gets the sensorless mode parameter name.
        /// </summary>
        private const string SensorlessParameterName = "RfcFbckMode";

        /// <summary>
        /// Gets the sensorless mode default value.
        /// </summary>
        private const int SensorlessParameterValue = 1;

        /// <summary>
        /// Feedback mode value that also counts as sensorless, alongside SensorlessParameterValue.
        /// </summary>
        private const int SensorlessNoMaxParameterValue = 3;
      
        /// <summary>
        /// Get the device associated with the given <paramref name="parameter"/>
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> used to gain
        /// access to the associated <see cref="IDevice"/>.</param>
        /// <returns>The <see cref="IDevice"/> associated with the given
        /// <paramref name="parameter"/> or null.</returns>
        private IDevice CurrentDevice(IParameter parameter)
        {
            // Returns null when the parameter, its menu or the menu's device is missing.
            return parameter?.ParentMenu?.ParentDevice;
        }

        /// <summary>
        /// Get the <see cref="Dev.DriveModes"/> corresponding to the given
        /// <paramref name="device"/>.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> used to get the 
        /// appropriate drive mode.</param>
        /// <returns>The <see cref="Dev.DriveModes"/> corresponding to the given
        /// <paramref name="device"/>.</returns>
        private Dev.DriveModes CurrentDeviceMode(IDevice device)
        {
            // With a null device the nullable is empty and the cast on the next line throws, so
            // callers need a device attached to the parameter.
            var idx = device?.Mode.Value;
            return (Dev.DriveModes)(int)idx.Value;
        }

        /// <summary>
        /// Determine if the given <paramref name="parameter"/> is for a 
        /// sensor-less mode.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> used to 
        /// determine the sensorless mode using its device information.
        /// </param>
        /// <returns>True for sensorless application of parameter; otherwise
        /// false.</returns>
        private bool IsSensorLess(IParameter parameter)
        {
            IDevice device = CurrentDevice(parameter);
            Dev.DriveModes driveMode = CurrentDeviceMode(device);

            // Sensorless is only considered for the two induction motor drive modes; every other
            // mode returns false.
            if (driveMode == Dev.DriveModes.RotaryInductionMotor
                || driveMode == Dev.DriveModes.RotaryInductionMotorUsingRFC)
            {
                var fbckModeParam = device?.Parameter(SensorlessParameterName);

                if (fbckModeParam != null)
                {
                    // Feedback mode values 1 and 3 are both treated as sensorless.
                    int value = fbckModeParam.Value.AsInt;
                    return ((value == SensorlessParameterValue) ||
                        (value == SensorlessNoMaxParameterValue));
                }
            }

            return false;
        }

        /// <summary>
        /// Get the <see cref="PValue"/> corresponding to the given
        /// <paramref name="parameter"/> from the given
        /// <paramref name="entry"/>; according to how the database
        /// stores the corresponding data for the parameter. This overload
        /// handles the special case where the stored data has multiple
        /// entries for the same parameter. In this special case, the entry
        /// containing the word 'sensorless' is chosen as the correct value.
        /// </summary>
        /// <param name="entry">The <see cref="IMechanicalDevice"/> entry to
        /// retrieve the <see cref="PValue"/>.</param>
        /// <param name="parameter">The <see cref="IParameter"/> to use to
        /// find the <see cref="PValue"/> from the given 
        /// <paramref name="entry"/>.</param>
        /// <returns>The <see cref="PValue"/> corresponding to the given
        /// <paramref name="parameter"/> from the given
        /// <paramref name="entry"/>.</returns>
        public override PValue GetEntryParameterValue(
            IMechanicalDevice entry, IParameter parameter)
        {
            // First: Handle the special case where the entry is not a custom
            // motor, the motor is an induction motor and a sensorless
            // feedback mode is selected.
            if (!entry.IsCustom && IsSensorLess(parameter))
            {
                // get all the entries from the parameterItems
                var paramItems = entry.Items.OfType<MechanicalDeviceParameterItem>().Where(
                    p => p.ParameterName == parameter.Name);

                // With a single matching item in sensorless mode, that item's value is returned
                // below.
                if (paramItems.Count() > 1)
                {
                    // The item name is matched case-insensitively against the word sensorless, and
                    // the first such item wins.
                    var sensorlessItem = paramItems.FirstOrDefault(e => e.Name.ToLowerInvariant().Contains("sensorless"));

                    if (sensorlessItem != null)
                    {
                        return sensorlessItem.PValue;
                    }
                    else
                    {
                        // After this warning the first matching item is used.
                        Log.Warn($"{entry} contains multiple RatedCurrent parameter mappings but " +
                            $"none contain the work sensorless (different case handled). " + 
                            $"The first will be used.");
                    }
                }
            }

            // All other cases, and a sensorless lookup with no 'sensorless' item, use the first
            // item with the matching parameter name.
            var item = GetParameterEntry(entry, parameter);
            if (item != null)
            {
                return item.PValue;
            }

            // Else - conversion is not defined.
            return PValue.Unknown;
        }
    }
}
