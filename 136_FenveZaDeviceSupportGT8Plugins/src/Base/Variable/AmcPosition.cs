/*
 * Gives the position variable's range from two parameters: the roll-over limit and the resolution
 * scale. With a roll-over limit of 0, the full int range is shrunk by the scale. With a non-zero
 * limit, the range is 0 up to one below that limit. Minimum and Maximum run the same checks, so
 * they change together. A missing or unreadable parameter, or a scale below 1, leaves the full int
 * bound.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
   [DeviceVariableMetadataAttributes("VM_AMC_POSITION", 0)]
   internal class AmcPosition : IDeviceVariableExtension
   {
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();
      
      #region IDeviceVariableExtension Members

      public decimal Minimum(IDevice device)

      {
         // Starts at int.MinValue, -2147483648, held as a decimal so that the division below keeps
         // its fraction.
         decimal returnValue = int.MinValue;
         IParameter autoReScalingLimitPar = device?.Parameter("AmcAutoRollOverLimit");

         if (autoReScalingLimitPar != null)
         {
            if (autoReScalingLimitPar.Value.StatusOk)
            {
               IParameter resolutionScalePar = device?.Parameter("AmcAutoResolutionScaling");

               if (resolutionScalePar != null)
               {
                  if (resolutionScalePar.Value.StatusOk)
                  {
                     // A scale under 1 keeps the full bound whatever the roll-over limit is, so
                     // the roll-over branch is reached only after the scale check also passes.
                     if (resolutionScalePar.Value.AsDecimal >= 1)
                     {
                        if (autoReScalingLimitPar.Value.AsInt == 0)
                        {
                           // With scale 2 and no roll-over, this gives -1073741824.
                           returnValue /= resolutionScalePar.Value.AsDecimal;
                        }
                        else
                        {
                           // With a roll-over limit set, the lower bound is zero.
                           returnValue = 0m;
                        }
                     }
                  }
               }
               else
               {
                  Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION, using default range");
               }
            }
         }
         else
         {
            Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION, using default range");
         }

         returnValue.Clamp(0m, int.MinValue);

         return returnValue;
      }

      public decimal Maximum(IDevice device)
      {
         decimal returnValue = int.MaxValue;
         IParameter autoReScalingLimitPar = device?.Parameter("AmcAutoRollOverLimit");

         if (autoReScalingLimitPar != null)
         {
            if (autoReScalingLimitPar.Value.StatusOk)
            {
               IParameter resolutionScalePar = device?.Parameter("AmcAutoResolutionScaling");

               if (resolutionScalePar != null)
               {
                  if (resolutionScalePar.Value.StatusOk)
                  {
                     if (resolutionScalePar.Value.AsDecimal >= 1)
                     {
                        if (autoReScalingLimitPar.Value.AsInt == 0)
                        {
                           returnValue /= resolutionScalePar.Value.AsDecimal;
                        }
                        else
                        {
                           // A limit of 3600 gives 3599. The scale does not enter this branch,
                           // although it must still be at least 1 to reach it.
                           returnValue = autoReScalingLimitPar.Value.AsDecimal - 1;
                        }
                     }
                  }
               }
               else
               {
                  Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION, using default range");
               }
            }
         }
         else
         {
            Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION, using default range");
         }

         returnValue.Clamp(int.MaxValue, 0m);

         return returnValue;
      }

      #endregion
   }
}
