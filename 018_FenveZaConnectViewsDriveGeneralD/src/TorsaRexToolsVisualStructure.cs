using System;
using System.Diagnostics.CodeAnalysis;

using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Services.UI.Views;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    internal class TorsaRexToolsVisualStructure : ToolsVisualStructure
    {
	    #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TorsaRexToolsVisualStructure"/> class.
        /// </summary>
        public TorsaRexToolsVisualStructure(IDevice device)
            : base(device)
        {
        }

        #endregion


        #region Properties

        /// <inheritdoc />
        protected override string Label => "TorsaRex";

        /// <inheritdoc />
        protected override string CategoryName
        {
            get { return "Root.SetupTools"; }
        }

        #endregion


        #region Methods

        /// <inheritdoc />
        protected override void AddChildren()
        {

            // Only views whose id contains ".TorsaRex." and which apply to this device become
            // children; others offered for the device are skipped.
            foreach (var viewInfo in ViewManager.GetViewInfos<IDeviceViewInfo>(_device))
            {
                if (viewInfo.ViewId.Contains(".TorsaRex.") && viewInfo.IsViewApplicableForDevice(_device))
                {
                    // View infos that are not visual structures are skipped silently, since only a
                    // visual structure can be cloned into the tree.
                    var vs = viewInfo as ActivityShell.UI.VisualStructure.VisualStructure;
                    if (vs != null)
                    {
                        // A clone is inserted so the shared view info instance is not re-parented
                        // or altered; the clone carries its own view and device context.
                        var clone = vs.Clone(true);
                        clone.DataObject = new ViewInfoContext(viewInfo, _device);
                        InsertChild(clone);
                    }
                }
            }
        }

        #endregion
    }
}
