/*
 * Builds an integer firmware version for a slotted device by searching its parent's menus for the
 * Op menu with the same slot number, then combining that menu's major and minor software version
 * values. Setting the property is never supported.
 */
using System;

using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Slots;

namespace FenveZa.Database.ApplicationsPlugins.Property
{
  [DevicePropertyMetadataAttributes("FirmwareVersion")]
  public class FirmwareVersion : IDevicePropertyExtension
  {
    /// <summary>
    /// GetProperty
    /// </summary>
    /// <param name="device"></param>
    /// <returns>version on success, 0 on fail</returns>
    public object GetProperty(IDevice device)
    {
      // Zero is the failure value, returned when the parent, menu or either parameter is missing.
      int version = 0;

      // Try to find Op menu
      IMenu menu = null;
      IDevice parentDevice = device.Slot(1).Device;

      if (parentDevice != null)
      {
        foreach (IMenu childMenu in parentDevice.Menus)
        {
          if (childMenu.Type == MenuSubType.Op && childMenu.SlotNumber == device.SlotNumber)
          {
            menu = childMenu;
            break;
          }
        }
      }

      if (menu != null)
      {
        ParameterBase majorParam = menu.Parameter("OpSoftwareVersion") as ParameterBase;
        ParameterBase minorParam = menu.Parameter("OpSoftwareVersionMinor") as ParameterBase;

        // Both parameters must exist and be ParameterBase; otherwise version stays 0.
        if (majorParam != null && minorParam != null)
        {
          // Major is weighted by 10000 and minor by 100, then truncated to int: major 3 and minor
          // 2 give 30000 + 200 = 30200.
          version = (int) (majorParam.GetValue(true).FixedPointValue * 10000 +
            minorParam.GetValue(true).FixedPointValue * 100);
        }
      }

      return version;
    }

    /// <summary>
    /// SetProperty
    /// </summary>
    /// <param name="device"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <returns></returns>
    public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
    {
      // Always false; nothing is written.
      return false;
    }

  }
}
