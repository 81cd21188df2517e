/*
 * Requests a save by finding, on the device in slot 1, the Op menu whose slot number matches this
 * device's slot, then writing 1 to its OpAppSaveRequest parameter. Returns true only when that
 * write reports Success.
 */
using System;

using FenveZa.DatabaseClient;
using FenveZa.Vars;
using FenveZa.AppData;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Menus;
using FenveZa.Logger;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ApplicationsPlugins.Method
{
  [DeviceMethodMetadataAttributes("Save")]
  public class Save : IDeviceMethodExtension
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

    	// A provider that is not ICommsValueProvider skips everything and returns false.
    	if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
		{
			IMenu menu = null;
			IDevice parentDevice = device.Slot(1).Device;

			if (parentDevice != null)
			{
				foreach (IMenu childMenu in parentDevice.Menus)
				{
					// The first matching Op menu wins; the break stops any later match.
					if (childMenu.Type == MenuSubType.Op && childMenu.SlotNumber == device.SlotNumber)
					{
						menu = childMenu;
						break;
					}
				}
			}
			if (menu != null)
			{
				if (menu.Parameter("OpAppSaveRequest").SetValue(decimal.One) == ValueStatus.Success)
				{
					success = true;
				}
			}
		}
	 return success;
	}

  }
}
