/*
 * Supplies the range for the AC voltage variable. The bottom is fixed at zero, and the top is
 * picked from a table keyed by the device model's rated voltage, so no live parameter is read.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
   [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE", 0)]
   public class AcVoltage : IDeviceVariableExtension
   {
      #region Defines

      private const decimal AcVoltageMax200 = 325m; // Nominal * sqrt(2)
      private const decimal AcVoltageMax400 = 650m; // Nominal * sqrt(2)
      private const decimal AcVoltageMax575 = 780m;
      private const decimal AcVoltageMax690 = 930m;

      #endregion

      #region IDeviceVariableExtension Members

      public decimal Minimum(IDevice device)
      {
         return 0m;
      }

      public decimal Maximum(IDevice device)
      {
         // The 400 value is also the fallback, so any rated voltage other than 200, 400, 575 or
         // 690 gets 650. A 575 model, for example, gets 780.
         decimal returnValue = AcVoltageMax400;

         switch (device.Model.Voltage)
         {
            case 200:
               {
                  returnValue = AcVoltageMax200;

                  break;
               }
            case 400:
               {
                  returnValue = AcVoltageMax400;

                  break;
               }
            case 575:
               {
                  returnValue = AcVoltageMax575;

                  break;
               }
            case 690:
               {
                  returnValue = AcVoltageMax690;

                  break;
               }
            default:
               {
                  break;
               }
         }

         return returnValue;
      }

      #endregion
   }
}
