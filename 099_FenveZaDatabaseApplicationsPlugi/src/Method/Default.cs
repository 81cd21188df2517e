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
  /// <summary>
  /// Registered as the "Default" method so the name resolves, but always returns false.
  /// </summary>
  [DeviceMethodMetadataAttributes("Default")]
  public class Default : IDeviceMethodExtension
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
      // Default action is not supported here.  It is in the database
      return false;
    }
  }
}
