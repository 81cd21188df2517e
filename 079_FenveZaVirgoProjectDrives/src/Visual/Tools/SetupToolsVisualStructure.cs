/*
 * Tools node that lists a device's views in the single setup-tools category under the setup label;
 * all filtering and rebuilding comes from the base class.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Strings;

namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    public sealed class SetupToolsVisualStructure : ToolsVisualStructure
    {
        public SetupToolsVisualStructure(IDevice device)
            : base(device)
        {
        }

        protected override string CategoryName
        {
            get { return "Root.SetupTools"; }
        }

        protected override string Label
        {
            get { return SR.SetupToolsVisualStructure_Text; }
        }
    }
}
