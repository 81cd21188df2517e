/*
 * Decides whether a change to one of three parameters in menu 5 is allowed by checking a paired
 * lock parameter in the same menu. Both entry points pass only arg1 on, so the classifier, device
 * and arg2 do not affect the answer. The answer is true (allowed) unless the matching lock is
 * visible and above zero, and any exception also yields true.
 */
using FenveZa.Devices;
using System;
using System.Diagnostics;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [ClassifierMethodMetadataAttributes("Destination", 0, 8, 9, 33, 70)]
   [DeviceMethodMetadataAttributes("Destination", 0, 8, 9, 33, 70)]
   public class Destination : IClassifierMethodExtension, IDeviceMethodExtension
   {
      private object Method(object arg1)
      {
         // Defaults to allowing the change, so the change passes when arg1 is not an IParameter,
         // when the parameter is hidden, or when it is outside menu 5 parameters 18 to 20.
         bool returnValue = true;

         try
         {
            // First determine paremeter being changed
            IParameter parameter = arg1 as IParameter;

            // Then check the matching lock parameter
            // If the lock parameter is set then the change is not allowed
            if (parameter != null)
            {
               if (parameter.Visible)
               {
                  if (parameter.MenuNumber == 5)
                  {
                     // Each pair is six apart: 18 is locked by 24, 19 by 25 and 20 by 26. For
                     // example, editing 5.19 while 5.25 reads 1 returns false.
                     if (parameter.ParamNumber == 18)
                     {
                        var destLockPar = parameter.ParentMenu.Parameter(24);

                        if (destLockPar != null)
                        {
                           // A hidden lock parameter is ignored, so the change is allowed whatever
                           // value it holds.
                           if (destLockPar.Visible)
                           {
                              if (destLockPar.Value.AsInt > 0)
                              {
                                 returnValue = false;
                              }
                           }
                        }
                     }
                     else if (parameter.ParamNumber == 19)
                     {
                        var destLockPar = parameter.ParentMenu.Parameter(25);

                        if (destLockPar != null)
                        {
                           if (destLockPar.Visible)
                           {
                              if (destLockPar.Value.AsInt > 0)
                              {
                                 returnValue = false;
                              }
                           }
                        }
                     }
                     else if (parameter.ParamNumber == 20)
                     {
                        var destLockPar = parameter.ParentMenu.Parameter(26); // Lock parameter

                        if (destLockPar != null)
                        {
                           if (destLockPar.Visible)
                           {
                              if (destLockPar.Value.AsInt > 0)
                              {
                                 returnValue = false;
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception exception)
         {
            // The error is traced and the change is allowed, so an exception during the lookup
            // never blocks editing.
            Trace.TraceError("Destination.Method exception: " + exception);

            returnValue = true;
         }
         
         return returnValue;
      }

      #region IClassifierMethodExtension Members

      public object Method(IClassifier classifier, object arg1, object arg2)
      {
         return Method(arg1);
      }

      #endregion

      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         return Method(arg1);
      }

      #endregion
   }
}
