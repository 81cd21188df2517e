using System;
using System.Globalization;
using System.Net;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
  /// <summary>
  /// Provides conversion between a parameter and an IP Address object.
  /// </summary>
  public sealed class ParameterValueToIPAddressConverter : IValueConverter
  {
    /// <summary>
    /// Converts a PValue to its IPv4 equivalent.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetType">This is not used.</param>
    /// <param name="parameter">This is not used.</param>
    /// <param name="culture">This is not used.</param>
    /// <returns>An IPv4 address.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(value is PValue))
      {
        throw new ArgumentException("Value must be a PValue.");
      }

      var pvalue = (PValue)value;
      var uvalue = pvalue.AsUInt;

      // The parameter holds the first octet in its high byte.
      uint b1 = ((uvalue >> 24) & 0xFF);
      uint b2 = ((uvalue >> 16) & 0xFF);
      uint b3 = ((uvalue >> 8) & 0xFF);
      uint b4 = (uvalue & 0xFF);

      // IPAddress(long) reads its argument in network byte order, lowest byte first, so the bytes
      // are reversed to put b1 first; 0xC0A80001 displays as 192.168.0.1.
      var ipAddress = new IPAddress(b1 + (b2 << 8) + (b3 << 16) + (b4 << 24));
      return ipAddress;
    }

    /// <summary>
    /// Converts an IPv4 address to a PValue.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetType">This is not used.</param>
    /// <param name="parameter">This is not used.</param>
    /// <param name="culture">This is not used.</param>
    /// <returns>A PValue object.</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      IPAddress ipAddress = null;
      if (value is IPAddress)
      {
        ipAddress = (IPAddress)value;
      }
      else if (value is string)
      {
        // Text is parsed too, so a TextBox can bind directly; invalid text throws instead of
        // returning a warning value.
        if (!IPAddress.TryParse((string)value, out ipAddress))
        {
          throw new ArgumentException("Value provided must be a valid IPv4 address.");
        }
      }
      else
      {
        throw new ArgumentException("Value provided must be an IPAddress.");
      }

      // Only four-byte IPv4 addresses fit the 32-bit packing below, so IPv6 addresses are
      // rejected.
      if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
      {
        throw new NotSupportedException("Only conversion from IPv4 address is supported.");
      }

      var ipBytes = ipAddress.GetAddressBytes();
      // This packs the bytes in the same order Convert unpacks them, so an address round-trips
      // unchanged.
      var resultValue = new PValue(((uint)ipBytes[0] << 24) +
                                   ((uint)ipBytes[1] << 16) +
                                   ((uint)ipBytes[2] << 8) +
                                   ipBytes[3]);
      return resultValue;
    }
  }
}
