/*
 * Reports the device's SoftwareVersion parameter as an integer property and refuses writes.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Property
{
  /// <summary>
  /// Device property returning the drive software version.
  /// </summary>
  [DevicePropertyMetadataAttributes("FirmwareVersion")]
  public class FirmwareVersion : IDevicePropertyExtension
  {
    public object GetProperty(IDevice device)
    {
      int productCode = 0;
      IParameter param = device.Parameter("SoftwareVersion");
      // A device without this parameter yields 0 rather than null or an exception.
      if (param != null)
      {
        productCode = param.GetValue().AsInt;
      }
      return productCode;
    }

    public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
    {
      // Writes are never applied, and false tells the caller the property is read-only.
      return false;
    }
  }
}
