using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Rated Current
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT")]
    public class RatedCurrent : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this device to be human readable and nothing more
        /// </summary>
        /// <param name="device">
        /// The parent device to this device index variable.
        /// </param>
        /// <returns>
        /// Returns the minimum value
        /// </returns>
        public decimal Minimum(IDevice device)
        {
            // The minimum is fixed at zero.
            return 0M;
        }

        /// <summary>
        /// Gets the maximum for this device to be human readable and nothing more
        /// </summary>
        /// <param name="device">
        /// The parent device to this device index variable.
        /// </param>
        /// <returns>
        /// Returns the maximum value
        /// </returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 99999.999M;
            // With no model the default 99999.999 is returned unclamped.
            if (device.Model != null)
            {
                var nomDriveRatedCurrentProperty =
                device.Model.Property("NDDriveRatedCurrentA") as IConstantValueProperty;

                // A positive constant property wins; otherwise the same property name is tried as
                // a string.
                if (nomDriveRatedCurrentProperty is IConstantValueProperty && (double)nomDriveRatedCurrentProperty.Value > 0)
                {
                    systemValue = nomDriveRatedCurrentProperty.Value.AsDecimal;
                }
                else
                {
                    var rfcNomDriveRatedCurrentProperty =
                        device.Model.Property("NDDriveRatedCurrentA") as IStringProperty;

                    if (rfcNomDriveRatedCurrentProperty is IStringProperty
                        && !string.IsNullOrEmpty(rfcNomDriveRatedCurrentProperty.Value))
                    {
                        // The string form is converted with the invariant culture's number format.
                        systemValue = System.Convert.ToDecimal(rfcNomDriveRatedCurrentProperty.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                // Clamp keeps whichever value was chosen within 0..99999.999.
                VariableCommon.Clamp(ref systemValue, 99999.999M, 0);
            }

            return systemValue;
        }

        #endregion
    }
}
