/*
 * Computes the upper limit for the acceleration rate variable from the drive mode and, when ramp
 * rates are in seconds, from the active motor's maximum reference clamp. Open loop and RFC-A/RFC-S
 * run the same chain of parameter checks and differ only in the divisor applied to the clamp: 100
 * for open loop, 1000 for RFC. Any other mode gives 0. Every failed check leaves the 3200 base
 * value, sometimes with a logged warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
   [DeviceVariableMetadataAttributes("VM_ACCEL_RATE", 0)]
   public class AccelerationRate : IDeviceVariableExtension
   {
      /// <summary>
      /// Shared logger for the warnings raised when a parameter needed for the limit cannot be
      /// read.
      /// </summary>
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();

      #region IDeviceVariableExtension Members

      public decimal Minimum(IDevice device)
      {
         return 0m;
      }

      /// <summary>
      /// 0 when the mode is null or not open loop or RFC. In those modes 3200 stays in force when a
      /// parameter is missing or not OK, or RampRateUnits is not seconds.
      /// </summary>
      public decimal Maximum(IDevice device)
      {
         // Stays 0 unless the mode is open loop, RFC-A or RFC-S.
         decimal returnValue = 0m;
         // With a null device or mode, the null-conditional makes the open-loop test false and the
         // else-if skip, so the result is 0 rather than an exception.
         IMode driveMode = device?.Mode;
         IParameter rampRateUnitsPar;
         IParameter changeMotorPar;
         IParameter maxReferenceClampPar;
         PValue? maxReferenceClampValPar;

         if (driveMode?.Value == GT8Mode.OpenLoop)
         {
            returnValue = 32 * 100m; // Openloop 32 Hz/s (3200 rpm/s)

            // Apply proportion of maximum reference clamp
            rampRateUnitsPar = device?.Parameter("RampRateUnits");
            changeMotorPar = device?.Parameter("SelectMotor2Parameters");

            // A missing RampRateUnits skips the clamp scaling without any warning and leaves 3200.
            if (rampRateUnitsPar != null)
            {
               // RampRateUnits must read OK and SelectMotor2Parameters must exist before the motor
               // selection is read. If either fails, the warning below is logged.
               if (rampRateUnitsPar.Value.StatusOk && changeMotorPar != null)
               {
                  if (changeMotorPar.Value.StatusOk)
                  {
                     if (rampRateUnitsPar.Value.AsBool == true) // Ramp Rate units seconds
                     {
                        // False selects motor 1, which uses MaxReferenceClamp. True goes to the
                        // else branch, which uses the motor 2 clamp.
                        if (changeMotorPar.Value.AsBool == false)
                        {
                           maxReferenceClampPar = device?.Parameter("MaxReferenceClamp");

                           if (maxReferenceClampPar != null)
                           {
                              if (maxReferenceClampPar.Value.StatusOk)
                              {
                                 // Open loop treats the clamp as a percentage: a clamp of 50 gives
                                 // 3200 * 50 / 100 = 1600, and a clamp of 100 leaves 3200.
                                 returnValue = (32 * 100) * maxReferenceClampPar.Value.AsDecimal / 100;
                              }
                              else
                              {
                                 Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_ACCEL_RATE, using default range");
                              }
                           }
                        }
                        else
                        {
                           // Only the value is kept, so the nullable is null both when the
                           // parameter is missing and when the device is null. In either case no
                           // warning is logged and 3200 stays.
                           maxReferenceClampValPar = device?.Parameter("M2MaxReferenceClamp")?.Value;

                           if (maxReferenceClampValPar != null)
                           {
                              if (maxReferenceClampValPar.Value.StatusOk)
                              {
                                 returnValue = (32 * 100) * maxReferenceClampValPar.Value.AsDecimal / 100;
                              }
                              else
                              {
                                 Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_ACCEL_RATE, using default range");
                              }
                           }
                        }
                     }
                  }
               }
               else
               {
                  Log.Warn("Parameter RampRateUnits or SelectMotor2Parameters do not exist, cannot evaluate VM_ACCEL_RATE, using default range");
               }
            }
         }
         else if (driveMode != null)
         {
            // Modes other than open loop, RFC-A and RFC-S keep the 0 result.
            if (driveMode.Value == GT8Mode.RfcA || driveMode.Value == GT8Mode.RfcS)
            {
               returnValue = 32 * 100m; // Rfc 32 rad/s/s (3200 rpm/s)

               // Apply proportion of maximum reference clamp
               rampRateUnitsPar = device?.Parameter("RampRateUnits");
               changeMotorPar = device?.Parameter("SelectMotor2Parameters");

               if (rampRateUnitsPar != null)
               {
                  if (rampRateUnitsPar.Value.StatusOk && changeMotorPar != null)
                  {
                     if (changeMotorPar.Value.StatusOk)
                     {
                        if (rampRateUnitsPar.Value.AsBool == true) // Ramp Rate units seconds
                        {
                           if (changeMotorPar.Value.AsBool == false)
                           {
                              maxReferenceClampPar = device?.Parameter("MaxReferenceClamp");

                              if (maxReferenceClampPar != null)
                              {
                                 if (maxReferenceClampPar.Value.StatusOk)
                                 {
                                    // RFC divides by 1000 instead of 100. A clamp of 1500 gives
                                    // 3200 * 1500 / 1000 = 4800, above the 3200 base, and a clamp
                                    // of 500 gives 1600.
                                    returnValue = (32 * 100) * maxReferenceClampPar.Value.AsDecimal / 1000m;
                                 }
                                 else
                                 {
                                    Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_ACCEL_RATE, using default range");
                                 }
                              }
                           }
                           else
                           {
                              maxReferenceClampValPar = device?.Parameter("M2MaxReferenceClamp")?.Value;

                              if (maxReferenceClampValPar != null)
                              {
                                 if (maxReferenceClampValPar.Value.StatusOk)
                                 {
                                    returnValue = (32 * 100) * maxReferenceClampValPar.Value.AsDecimal / 1000m;
                                 }
                                 else
                                 {
                                    Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_ACCEL_RATE, using default range");
                                 }
                              }
                           }
                        }
                     }
                  }
                  else
                  {
                     Log.Warn("Parameter RampRateUnits or SelectMotor2Parameters do not exist, cannot evaluate VM_ACCEL_RATE, using default range");
                  }
               }
            }
         }

         returnValue.Clamp(32 * 100m, 0m);

         return returnValue;
      }

      #endregion
   }
}
