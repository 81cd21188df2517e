/*
 * Resets the drive through the comms operations of the device's value provider and returns the
 * result of that reset. Any other provider, or a null operations object, gives false.
 */
using FenveZa.Devices;
using FenveZa.Connection;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [DeviceMethodMetadataAttributes("Reset", 0, 8, 9, 33, 70)]
   public class Reset : IDeviceMethodExtension
   {
      #region IDeviceMethodExtension Members

      public object Method(IDevice device, object arg1, object arg2)
      {
         bool returnValue = false;

         if (device.ValueProvider != null)
         {
            if (device.ValueProvider is ICommsOperationsProvider)
            {
               ICommsOperations operation = (device.ValueProvider as ICommsOperationsProvider).Operations;

               if (operation != null)
               {
                  // The result comes straight from the Drive-type reset. Unlike Save and Mode, no
                  // parameter is written first.
                  return operation.Reset(ResetType.Drive);
               }
            }
         }

         return returnValue;
      }

      #endregion
   }
}
