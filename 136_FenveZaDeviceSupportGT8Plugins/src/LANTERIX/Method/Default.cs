/*
 * Writes 0 to parameter 16 of menu 19 on a comms-connected device, then resets it and returns the
 * result of the reset. arg1 must be an IEnum to proceed, but its value does not change what is
 * written.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.LANTERIX.Method
{
   [DeviceMethodMetadataAttributes("Default", 0, 7)]
   public class Default : IDeviceMethodExtension
   {
      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         bool returnValue = false;

         if (arg1 is IEnum)
         {
            if (device.ValueProvider != null)
            {
               if (device.ValueProvider is ICommsValueProvider)
               {
                  IMenu systemMenu = device.Menu(19);

                  if (systemMenu != null)
                  {
                     IParameter param = systemMenu.Parameter(16); // Power Relay

                     if (param != null)
                     {
                        // The write status is not checked, so the reset runs even if the write
                        // failed. A missing menu or parameter gives false and no reset.
                        param.SetValue(0m);

                        returnValue = device.Reset();   
                     }
                  }
               }
            }
         }

         return returnValue;
      }

      #endregion
   }
}
