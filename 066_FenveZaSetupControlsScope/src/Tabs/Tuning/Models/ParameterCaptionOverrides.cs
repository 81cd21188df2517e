using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// The captions the tuning models show for their parameters, keyed by parameter name; a parameter with no entry
  /// shows its own caption.
  /// </summary>
  public static class ParameterCaptionOverrides
  {
    public static IDictionary<string, string> CaptionOverrides { get; } = new Dictionary<string, string>();

    /// <summary>
    /// Adds the device's parameter as a child of the model, with these captions.
    /// </summary>
    public static IParameter AddParameter( PerformanceModel model, IDevice device, int menu, int parameter )
    {
      return model.AddParameter( device, menu, parameter, CaptionOverrides );
    }
  }
}
