/*
 * Keeps VM_POSITIVE_REF_CLAMP resolvable. Minimum is fixed at 0, and Maximum forwards to
 * PositiveReferenceClamp1.Maximum, so both variables share one upper bound. Both members carry
 * Obsolete, so code compiled against them gets a compiler warning.
 */
using System;
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP")]
    public class PositiveReferenceClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        [Obsolete("PositiveReferenceClamp.Minimum no longer in use, using PositiveReferenceClamp1.Minimum")]
        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        [Obsolete("PositiveReferenceClamp.Maximum no longer in use, using PositiveReferenceClamp1.Maximum")]
        public decimal Maximum(IDevice device)
        {
            var extension = new PositiveReferenceClamp1();
            return extension.Maximum(device);
        }

     
    }
}
