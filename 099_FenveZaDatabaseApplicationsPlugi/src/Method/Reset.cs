/*
 * Resets through the device found in slot 1 of the given device, using that parent device's
 * parameters and comms provider. It first writes a fixed value to ParameterMm00 in menu 1. Only if
 * that write succeeds does it request a hardware reset through the provider's operations, or, when
 * none are offered, write to UserTrip in menu 10.
 */
using FenveZa.DatabaseClient;
using FenveZa.Vars;
using FenveZa.AppData;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Menus;
using FenveZa.Logger;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Connection;

namespace FenveZa.Database.ApplicationsPlugins.Method
{
  [DeviceMethodMetadataAttributes("Reset")]
  public class Reset : IDeviceMethodExtension
  {
    /// <summary>
    /// Generic Exec method
    /// </summary>
    /// <param name="device"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <returns></returns>
    public object Method(IDevice device, object arg1, object arg2)
    {
  	 bool success = false;

    	// Slot 1 and its device are both checked before use, so a missing parent returns false
    	// instead of throwing.
    	if (device.Slot(1) != null && device.Slot(1).Device != null)
  		{
			 IDevice parentDevice = device.Slot(1).Device;

			if (parentDevice.ValueProvider != null && parentDevice.ValueProvider is ICommsValueProvider)
			 {
			 	if (parentDevice.Menu(1).Parameter("ParameterMm00").SetValue(new decimal(1070)) == ValueStatus.Success)
				{
					if (parentDevice.ValueProvider is ICommsOperationsProvider)
					{
						ICommsOperations commsOp = ((ICommsOperationsProvider)parentDevice.ValueProvider).Operations;

						if (commsOp != null)
			 			{
			  				// The reset call's result becomes the return value; null operations
			  				// leave it false.
			  				success = commsOp.Reset(ResetType.Hardware);
			 			}
					}
					else
					{
						// Trip the drive
						if (parentDevice.Menu(10).Parameter("UserTrip").SetValue(new decimal(100)) == ValueStatus.Success)
						{
							success = true;
						}
					}
				}
			}
		}


	 return success;
	}

  }
}
