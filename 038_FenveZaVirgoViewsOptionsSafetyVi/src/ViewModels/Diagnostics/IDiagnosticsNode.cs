/*
 * Exposes an image, a name and a sequence of safety parameters for one diagnostics node.
 */
using System.Collections.Generic;
using System.Windows.Media;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    public interface IDiagnosticsNode
    {
        ImageSource ImageSource { get; }

        string Name { get; }

        IEnumerable<ISafetyParameter> Parameters { get; }
    }
}
