using FenveZa.Devices;
using NLog;
using System;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [DeviceMethodMetadataAttributes("UnitConversion", 0, 8, 9, 33, 70)]
   public class UnitConversion : IDeviceMethodExtension
   {
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();
      
      #region IDeviceMethodExtension Members

      /// <summary>
      /// arg1 is a unit category as a long. Returns the concrete unit for the current drive mode.
      /// Returns Blank when arg1 is not a long, the mode is not listed, or an exception occurs.
      /// </summary>
      public object Method(IDevice device, object arg1, object arg2)
      {
         long returnValue = GT8Units.Blank;

         try
         {
            if (arg1 is long)
            {
               long target = (long)arg1;
               // A null device.Mode throws here and ends in the catch, which returns Blank.
               long source = device.Mode.Value;
               
               // Position resolves to revolutions in every listed mode, so only the speed,
               // acceleration and jerk groups depend on the mode.
               if (target == GT8Units.GeneralPositionUnit)
               {
                  // Target is a general position units parameter i.e. distance units
                  // Source could be Open Loop or RFC-A / RFC-S
                  // General distance units for Open Loop and RFC-A / RFC-S are revolutions

                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.Revolutions;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.Revolutions;
                  }
               }
               else if (target == GT8Units.GeneralSpeedUnit)
               {
                  // Target is a general speed parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // General speed units for Open Loop is Hertz whilst for RFC-A / RFC-S is rpm
                  
                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.Hertz;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.RevolutionsPerMinute;
                  }
               }
               else if (target == GT8Units.ClosedLoopSpeedUnit)
               {
                  // Target is a closed loop speed parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // Closed loop speed units for Open Loop is rpm whilst for RFC-A / RFC-S is rpm

                  if (source == GT8Mode.OpenLoop)
                  {
                     // Closed-loop categories resolve to rpm-based units even in open loop. Only
                     // the "general" categories switch to Hz-based units there.
                     returnValue = GT8Units.RevolutionsPerMinute;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.RevolutionsPerMinute;
                  }
               }
               else if (target == GT8Units.GeneralAccelerationUnit)
               {
                  // Target is a general acceleration parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // General acceleration units for Open Loop is s/100Hz whilst for RFC-A / RFC-S is s/1000rpm

                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.SecondsPer100Hertz;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.SecondsPer1000Rpm;
                  }
               }
               else if (target == GT8Units.ClosedLoopAccelerationUnit)
               {
                  // Target is a closed loop acceleration parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // Closed loop acceleration units for Open Loop is s/1000rpm whilst for RFC-A / RFC-S is s/1000rpm

                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.SecondsPer1000Rpm;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.SecondsPer1000Rpm;
                  }
               }
               else if (target == GT8Units.GeneralJerkUnit)
               {
                  // Target is a general jerk parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // General jerk units for Open Loop is s2/100Hz whilst for RFC-A / RFC-S is s2/1000rpm

                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.SecondsSquaredPer100Hertz;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.SecondsSquaredPer1000Rpm;
                  }
               }
               else if (target == GT8Units.ClosedLoopJerkUnit)
               {
                  // Target is a closed loop jerk parameter
                  // Source could be Open Loop or RFC-A / RFC-S
                  // Closed loop jerk units for Open Loop is s2/1000rpm whilst for RFC-A / RFC-S is s2/1000rpm

                  if (source == GT8Mode.OpenLoop)
                  {
                     returnValue = GT8Units.SecondsSquaredPer1000Rpm;
                  }
                  else if (source == GT8Mode.RfcA || source == GT8Mode.RfcS)
                  {
                     returnValue = GT8Units.SecondsSquaredPer1000Rpm;
                  }
               }

               // Do conversion
               if (returnValue != GT8Units.Blank && UnitEx.ConvertUnit(device, target, returnValue) == false)
               {
                  // ConvertUnit is skipped when no unit was resolved (Blank). A false result
                  // is only logged, and the resolved unit is still returned.
                  Log.Warn("UnitConversion.ConvertUnit failed: source " + returnValue + ", target " + target);
               }
            }
         }
         catch (Exception e)
         {
            Log.Error("UnitConversion.Method threw an exception: " + e);

            // An exception from ConvertUnit also lands here, which discards a unit already
            // resolved.
            returnValue = GT8Units.Blank;
         }

         return returnValue;
      }

      #endregion
   }
}
