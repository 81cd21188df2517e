/*
 * Writes a save code to ParameterMm00 in menu 1, then resets the device and returns the result of
 * the reset. arg1 picks the code: true writes 1001 and false writes 1000. Only a comms value
 * provider is acted on. Any other provider, or an arg1 that is not a bool, returns false.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [DeviceMethodMetadataAttributes("Save", 0, 8, 9, 33, 70)]
   public class Save : IDeviceMethodExtension
   {
      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         bool returnValue = false;

         if (arg1 is bool)
         {
            bool saveToDrive = (bool)arg1;

            if (device.ValueProvider != null)
            {
               if (device.ValueProvider is ICommsValueProvider)
               {
                  ValueStatus status = ValueStatus.COMMS_NOT_SUPPORTED;

                  if (saveToDrive == true)
                  {
                     status = device.Menu(1).Parameter("ParameterMm00").SetValue(new decimal(1001));
                  }
                  else
                  {
                     status = device.Menu(1).Parameter("ParameterMm00").SetValue(new decimal(1000));
                  }

                  // A failed write skips the reset, so false means that either the write or the
                  // reset did not succeed.
                  if (status == ValueStatus.OK)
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
