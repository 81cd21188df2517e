using System.Collections.Generic;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    /// <summary>
    /// Slot node whose children are the tools of this kind of factory (full or standalone workspace) that are
    /// registered under the slot node and support the slot's device.
    /// </summary>
    internal class SlotRootToolInfo<TToolFactory> : SlotRootToolInfo where TToolFactory : IToolFactory
    {
        public SlotRootToolInfo(Slots.ISlot slot, IWorkspaceDrive device) : base(slot, device)
        {
        }

        protected override IEnumerable<IToolInfo> GetDeviceTools(Devices.IDevice device)
        {
            foreach (var factory in ToolManager.Instance.GetToolFactories<TToolFactory>(SlotToolGuid))
            {
                if (!factory.IsToolSupported(device)) { continue; }

                var tool = factory.CreateToolInfo(WorkspaceDrive, device);
                if (tool == null) { continue; }

                if (tool is ToolInfoBase toolInfo) { toolInfo.Parent = this; }

                yield return tool;
            }
        }
    }
}
