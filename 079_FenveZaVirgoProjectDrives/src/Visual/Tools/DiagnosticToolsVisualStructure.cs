using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Strings;

namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    /// <summary>
    /// The diagnostics visual structure.
    /// </summary>
    public sealed class DiagnosticToolsVisualStructure : ToolsVisualStructure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticToolsVisualStructure"/> class.
        /// </summary>
        /// <param name="device">The device this visual structure belongs to.</param>
        public DiagnosticToolsVisualStructure(IDevice device) : base(device)
        {
            // One icon is used for both the collapsed and the expanded state.
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\Diagnostics.png");
            this.ExpandedImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\Diagnostics.png");
        }

        protected override string CategoryName
        {
            // Category key under which the base class gathers the diagnostic tools; the node is
            // only added when the base class finds entries for it.
            get { return "Root.Diagnostics"; }
        }

        protected override string Label
        {
            get { return SR.DiagnosticToolsVisualStructure_Text; }
        }
    }
}
