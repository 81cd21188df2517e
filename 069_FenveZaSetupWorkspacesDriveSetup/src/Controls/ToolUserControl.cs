using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Controls
{
    /// <summary>
    /// The content of a drive setup tool: a device control on the option the tool was made for, or else on the
    /// workspace drive's device, that the tool host asks before closing it.
    /// </summary>
    public class ToolUserControl : DeviceControlBase, ITool, IControlOnNotify
    {
        public IToolInfo ToolInfo { get; }

        /// <summary>
        /// Tools want the drive disabled while they are open unless they say otherwise.
        /// </summary>
        public virtual bool EnforceDriveDisabled => true;

        /// <summary>
        /// Whether the tool's device is connected.
        /// </summary>
        public bool IsOnline => Device != null && Device.OnlineState == OnlineState.Online;

        protected ToolUserControl(IToolInfo toolInfo, IDevice option)
        {
            ToolInfo = toolInfo;
            Device = option ?? toolInfo?.WorkspaceDrive?.Device;
        }

        /// <summary>A tool on the workspace drive's own device.</summary>
        protected ToolUserControl(IToolInfo toolInfo) : this(toolInfo, null)
        {
        }

        public virtual void OnControlInitialised() { }

        public virtual bool OnCanClose() => true;

        public virtual bool OnCloseRequested(bool force = false) => true;

        public virtual bool HelpUserToAllowClose() => false;
    }
}
