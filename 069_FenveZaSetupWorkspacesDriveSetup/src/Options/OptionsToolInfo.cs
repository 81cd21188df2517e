/*
 * Logical Options node with one SlotRootToolInfo child per standard slot of the drive. The node is
 * visible only while some child is visible.
 */
using System;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    internal sealed class OptionsToolInfo<TToolFactory> : ToolInfoBase where TToolFactory : IToolFactory
    {
        public OptionsToolInfo(IWorkspaceDrive device) : base(device)
        {
            this.Header = SR.OptionsToolInfo_Header;

            foreach (var slot in device.Device.Slots.Where(sl => sl.SlotType == Slots.SlotType.Standard))
            {
                // Each child's Parent is set to this node.
                this.InternalChildren.Add(new SlotRootToolInfo<TToolFactory>(slot, device) { Parent = this });
            }
            
            // Runs after the children are added, so the initial visibility reflects them.
            this.CheckToolStatus();
        }

        public override Guid Guid => OptionsToolFactory.OptionsToolGuid;

        public override int Index => ToolOrder.Options;

        public override string Category => ToolInfoBase.LogicalNode;

        public override ToolType ToolType => ToolType.Logical;

        public override Uri ImageUri =>
            PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Options.png");

        protected override ITool CreateTool()
        {
            return null;
        }

        public override void CheckToolStatus()
        {
            // With no children, or none visible, Any returns false and the node is hidden.
            this.Visible = this.Children.Any(c => c.Visible);

            base.CheckToolStatus();
        }
    }
}
