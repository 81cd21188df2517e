/*
 * Picks a model from a model string, using the first parser that accepts the string.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSupport.Devices.Internal.ModelParsers;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices
{
  public static class Functions
  {
    public static IModel ParseModelString(string input, int numberOfPowerModules, IEnumerable<IModel> models)
    {
      if (string.IsNullOrWhiteSpace(input))
      {
        return null;
      }

      // S100ModelStringParser is tried before the default parser. First throws if neither parser
      // accepts the input.
      return
        new List<IModelStringParser> { new S100ModelStringParser(), new DefaultModelStringParser() }.First(
          p => p.IsApplicable(input)).GetModel(input, numberOfPowerModules, models);
    }
  }
}
