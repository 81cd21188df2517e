/*
 * Gives the jerk variable's range as zero up to a fixed ceiling. The ceiling is divided by the
 * AmcAutoResolutionScaling parameter when that parameter reads OK and is at least 1.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
   [DeviceVariableMetadataAttributes("VM_AMC_JERK_UNIPOLAR", 0)]
   public class AmcJerkUnipolar : IDeviceVariableExtension
   {
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();

      #region IDeviceVariableExtension Members

      public decimal Minimum(IDevice device)
      {
         return 0m;
      }

      public decimal Maximum(IDevice device)
      {
         decimal returnValue = 107374.1823m;

         IParameter resolutionScalePar = device?.Parameter("AmcAutoResolutionScaling");

         // A parameter that exists but does not read OK keeps the full ceiling and logs no
         // warning.
         if (resolutionScalePar != null)
         {
            if (resolutionScalePar.Value.StatusOk)
            {
               // A scale below 1, including 0, keeps the full ceiling, so there is no division by
               // zero. A scale of 10 gives 10737.41823.
               if (resolutionScalePar.Value.AsDecimal >= 1)
               {
                  returnValue /= resolutionScalePar.Value.AsDecimal;
               }
            }
         }
         else
         {
            Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_JERK_UNIPOLAR, using default range");
         }

         returnValue.Clamp(107374.1823m, 0m);

         return returnValue;
      }

      #endregion
   }
}
