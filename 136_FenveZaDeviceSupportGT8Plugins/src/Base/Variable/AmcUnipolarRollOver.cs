/*
 * Marked obsolete. It returns zero as its minimum and hands its maximum to AmcRollOver, so any
 * warning is logged under AmcRollOver and names VM_AMC_ROLL_OVER.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_UNIPOLAR_ROLL_OVER", 0)]
    public class AmcUnipolarRollOver : IDeviceVariableExtension
    {
        [Obsolete("AmcUnipolarRollOver.Minimum no longer in use")]
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        [Obsolete("AmcUnipolarRollOver.Maximum no longer in use")]
        public decimal Maximum(IDevice device)
        {
            AmcRollOver extension = new AmcRollOver();
            return extension.Maximum(device);
        }
    }
}
