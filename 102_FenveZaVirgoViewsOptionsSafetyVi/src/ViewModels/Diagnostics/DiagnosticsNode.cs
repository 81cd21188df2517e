/*
 * Holds the display name, image path and safety parameters of one diagnostics node. The
 * constructor sets them once, and other code can only read them.
 */
using System.Collections.Generic;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    public partial class DiagnosticsNode : IDiagnosticsNode
    {
        public DiagnosticsNode(string name, string imagePath, IEnumerable<ISafetyParameter> parameters)
        {
            Name = name;
            ImagePath = imagePath;
            Parameters = parameters;
        }

        public string ImagePath { get; private set; }

        public string Name { get; private set; }

        public IEnumerable<ISafetyParameter> Parameters { get; private set; }
    }
}
