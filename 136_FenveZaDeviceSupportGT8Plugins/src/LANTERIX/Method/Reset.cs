/*
 * Resets a comms-connected device by clearing parameter 6 of menu 20 and then writing trip 100 to
 * UserTrip in menu 10. The result depends only on that trip write. Unlike the Save and Default
 * methods here, it does not call device.Reset.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.LANTERIX.Method
{
   [DeviceMethodMetadataAttributes("Reset", 0, 7)]
   public class Reset : IDeviceMethodExtension
   {
      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         bool returnValue = false;

         if (device.ValueProvider != null)
         {
            if (device.ValueProvider is ICommsValueProvider)
            {
               IMenu systemMenu = device.Menu(20);
               
               if (systemMenu != null)
               {
                  IParameter severityPar = systemMenu.Parameter(6); // Severity

                  if (severityPar != null)
                  {
                     // The write status is ignored, and a missing menu or parameter skips this
                     // step, so the trip is written either way.
                     severityPar.SetValue(0m);
                  }
               }

               // Set trip 100 to power recycle drive
               if (device.Menu(10).Parameter("UserTrip").SetValue(new decimal(100)) == ValueStatus.OK)
               {
                  returnValue = true;
               }
            }
         }

         return returnValue;
      }

      #endregion
   }
}
