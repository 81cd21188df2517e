using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System;
using System.Diagnostics;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Property
{
  /// <summary>
  /// Device display name extension plugin.
  /// Seven segment LED can display 4 characters.
  /// The drive has 4 seven segment panels.
  /// This extension enables all 16 character reads and writes.
  /// </summary>
  [DevicePropertyMetadataAttributes("DisplayName")]
  internal class DisplayName : IDevicePropertyExtension
  {
    /// <summary>
    /// Wraps a packed 4-character value so it can be assigned to a DisplayNameN list property.
    /// </summary>
    private static IEnum ConvertToIEnum(long value)
    {
      return new FenveZa.Parameters.Values.Enum(value, string.Empty);
    }

    /// <summary>
    /// Joins DisplayName1 to DisplayName4 in order, four characters from each. A missing property
    /// is skipped, which shortens the text. Any exception yields an empty string.
    /// </summary>
    public object GetProperty(IDevice device)
    {
      string str = string.Empty;
      try
      {
        for (int n = 1; n <= 4; n++)
        {
          IProperty disp = device.Property("DisplayName" + n);
          if(disp != null)
          {
            long value = ((IListProperty)disp).Value.Value;
            // Each value holds four characters with the first in the top byte, so 0x41424344 reads
            // as ABCD.
            int shift = 24;
            for (int i = 0; i < 4; i++)
            {
              char ch = (char)((value >> shift) & 0xff);
              /* Drive returns a garbage value (0xffffffff), case reverted to default, checks for space & punctuation ASCII code(s) */
              if ((ch >= 32) && (ch <= 126))
              {
                str += ch;
              }
              /* For unrecognized character's, considering as space (default) */
              else
              {
                str += " ";
              }
              shift -= 8;
            }
          }
        }
        /* Removing leading and trailing whitespace(s) */
        str = str.Trim();
      }
      catch (Exception error)
      {
        System.Diagnostics.Trace.TraceError($"{nameof(DisplayName)}.{nameof(GetProperty)} threw an exception: {error}");
        str = string.Empty;
      }
      return str;
    }

    /// <summary>
    /// Returns false and writes nothing unless arg1 is a string, and a null arg1 also gives false.
    /// Missing DisplayNameN properties are skipped, but the result is still true.
    /// </summary>
    public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
    {
      bool result = false;
      if (arg1 is string)
      {
        string str = arg1 as string;

        /* Removes any leading and trailing whitespace(s) */
        str = str.Trim();

        /* Drive only accepts a maximum of 16 characters, slices the target string to the first 16 characters */
        if (str.Length > 16)
        {
          str = str.Substring(0, 16);
        }

        /* Pads the remaining empty characters with space */
        else
        {
          str = str.PadRight(16, ' ');
        }
        // After trimming and then truncating or padding, the text is exactly 16 characters, so
        // indexes 0 to 15 always exist. Packing mirrors GetProperty, with the first character in
        // the top byte.
        long labelValueOne = (str[0] << 24) + (str[1] << 16) + (str[2] << 8) + str[3];
        long labelValueTwo = (str[4] << 24) + (str[5] << 16) + (str[6] << 8) + str[7];
        long labelValueThree = (str[8] << 24) + (str[9] << 16) + (str[10] << 8) + str[11];
        long labelValueFour = (str[12] << 24) + (str[13] << 16) + (str[14] << 8) + str[15];
        IProperty disp = device.Property("DisplayName1");
        if (disp != null)
        {
          ((IListProperty)disp).Value = ConvertToIEnum(labelValueOne);
        }
        disp = device.Property("DisplayName2");
        if (disp != null)
        {
          ((IListProperty)disp).Value = ConvertToIEnum(labelValueTwo);
        }
        disp = device.Property("DisplayName3");
        if (disp != null)
        {
          ((IListProperty)disp).Value = ConvertToIEnum(labelValueThree);
        }
        disp = device.Property("DisplayName4");
        if (disp != null)
        {
          ((IListProperty)disp).Value = ConvertToIEnum(labelValueFour);
        }
        result = true;
      }
      return result;
    }
  }
}
