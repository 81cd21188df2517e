using System;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.AutoTune
{
    /// <summary>
    /// AutotuneToolInfo base class
    /// </summary>
    abstract class AutotuneToolInfo : ToolInfoBase
    {
        /// <summary>
        /// The tool is offered only while a connection to the drive exists.
        /// </summary>
        public override ToolOnlineMode OnlineMode => ToolOnlineMode.RequireConnection;

        /// <summary>
        /// AutotuneToolInfo AbstractToolInfo.Guid implementation
        /// </summary>
        public override Guid Guid => AutotuneToolFactory.AutotuneToolGuid;

        /// <summary>
        /// AutotuneToolInfo AbstractToolInfo.Index implementation
        /// </summary>
        public override int Index { get { return ToolOrder.SetupNode.Autotune; } }

        /// <summary>
        /// AutotuneToolInfo AbstractToolInfo.CategoryImplementation
        /// </summary>
        public override string Category { get { return DriveSetupWorkspace; } }

        /// <summary>
        /// AutotuneToolInfo IToolInfo.ImageUri implementation
        /// </summary>
        public override Uri ImageUri
        {
            get { return Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/AutoTune.png"); }
        }

        /// <summary>
        /// AutotuneToolInfo Help Id implementation, specific to the device family
        /// </summary>
        public override string HelpId
        {
            // The help id ends in the device family name. If the drive, device, classifier or
            // family is null, the null concatenates as empty and the id is just "tool-Autotune-".
            get { return "tool-Autotune-" + WorkspaceDrive?.Device?.Classifier?.Family?.Name; }
        }

        /// <summary>
        /// AutotuneToolInfo AbstractToolInfo.Type implementation
        /// </summary>
        public override ToolType ToolType
        {
            get { return ToolType.Setup; }
        }

        /// <summary>
        /// AutotuneToolInfo constructor
        /// </summary>
        /// <param name="device">IDevice instance that owns the tool.</param>
        protected AutotuneToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = SR.AutotuneToolInfo_Header;
        }

        /// <summary>
        /// AutotuneToolInfo CreateTool override
        /// </summary>
        /// <returns>The created AutotuneTool instance.</returns>
        protected override ITool CreateTool()
        {
            // Each call builds a new AutotuneTool bound to this info.
            return new AutotuneTool(this);
        }

        /// <summary>
        /// AutotuneToolInfo ToolInfo.CheckToolStatus implementation
        /// </summary>
        public override void CheckToolStatus()
        {
            // A missing mode or mode value 4 hides the tool and skips the base status check, so
            // nothing the base check sets can show it again.
            if (WorkspaceDrive?.Device?.Mode == null || WorkspaceDrive.Device.Mode.Value == 4)
                Visible = false;
            else
                base.CheckToolStatus();
        }
    }
}
