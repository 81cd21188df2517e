/*
 * Writes the NvSave code to ParameterMm00 in menu 11, not menu 1 as the Elevator Save does, and
 * resets the device when that write is OK. arg1 must be a bool, but true and false lead to the
 * same write. Any provider that is not comms returns false.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.LANTERIX.Method
{
   [DeviceMethodMetadataAttributes("Save", 0, 7)]
   public class Save : IDeviceMethodExtension
   {
      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         bool returnValue = false;

         if (arg1 is bool)
         {
            if (device.ValueProvider != null)
            {
               if (device.ValueProvider is ICommsValueProvider)
               {
                  if (device.Menu(11).Parameter("ParameterMm00").SetValue(new decimal(GT8Control.NvSave)) == ValueStatus.OK)
                  {
                     returnValue = device.Reset();
                  }
               }
            }
         }

         return returnValue;
      }

      #endregion
   }
}
