/*
 * Gives VM_RATED_CURRENT a range from 0 up to the MaxRatedCurrent parameter.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT")]
    public class RatedCurrent : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        public  decimal Maximum(IDevice device)
        {
           
                // Used as the maximum when MaxRatedCurrent is missing or its status is not OK. A
                // warning is logged in that case.
                decimal maximum = 99999.999m;
                var maxRatedCurrent = device?.Parameter("MaxRatedCurrent");

                if (maxRatedCurrent != null && maxRatedCurrent.Value.StatusOk)
                {
                    maximum = maxRatedCurrent.Value.AsDecimal;
                    maximum.Clamp(99999.999m, 0);
                }
                else
                {
                    Log.Warn(
                        "Parameter MaxRatedCurrent does not exist, cannot evaluate VM_RATED_CURRENT, using default range");
                }


                return maximum;
            
        }
    }
}
