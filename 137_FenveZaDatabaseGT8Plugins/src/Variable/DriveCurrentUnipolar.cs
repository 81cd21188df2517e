/*
 * Bounds VM_DRIVE_CURRENT_UNIPOLAR from 0 to DriveCurrent's maximum, routed through
 * VariableCommon.Clamp with bounds 99999.999 and 0.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT_UNIPOLAR")]
    public class DriveCurrentUnipolar : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal driveCurrentMaximum;

            DriveCurrent valueDriveCurrent = new DriveCurrent();

            driveCurrentMaximum = valueDriveCurrent.Maximum(device);

            // new decimal(99999999, 0, 0, false, 3) is 99999999 with scale 3, that is 99999.999.
            VariableCommon.Clamp(ref driveCurrentMaximum, new decimal(99999999, 0, 0, false, 3), 0.0M);

            return driveCurrentMaximum;
        }
    }
}
