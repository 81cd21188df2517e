/*
 * Supplies the range for the AC voltage set-point variable the same way as the AC voltage
 * variable: zero at the bottom, and at the top a constant picked by the model's rated voltage.
 * Each top value is a little lower than the matching voltage maximum.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
   [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET", 0)]
   public class AcVoltageSet : IDeviceVariableExtension
   {
      #region Defines

      private const decimal AcVoltageSetMax200 = 265m; // Intermediate * sqrt(2)
      private const decimal AcVoltageSetMax400 = 530m; // Intermediate * sqrt(2)
      private const decimal AcVoltageSetMax575 = 635m; // Intermediate * sqrt(2)
      private const decimal AcVoltageSetMax690 = 765m; // Intermediate * sqrt(2)

      #endregion

      #region IDeviceVariableExtension Members

      public decimal Minimum(IDevice device)
      {
         return 0m;
      }

      public decimal Maximum(IDevice device)
      {
         // Neither device nor device.Model is checked for null, so both must be set here. Rated
         // voltages outside the four cases keep this 400 value of 530, and a 690 model, for
         // example, gets 765.
         decimal returnValue = AcVoltageSetMax400;

         switch (device.Model.Voltage)
         {
            case 200: // Relates to 200V drives
               {
                  returnValue = AcVoltageSetMax200;

                  break;
               }
            case 400: // Relates to 400V drives
               {
                  returnValue = AcVoltageSetMax400;

                  break;
               }
            case 575: // Relates to 575V drives
               {
                  returnValue = AcVoltageSetMax575;

                  break;
               }
            case 690: // Relates to 690V drives
               {
                  returnValue = AcVoltageSetMax690;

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
