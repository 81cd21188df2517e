/*
 * Factory under the slot tool parent that creates a dashboard tool info for option-type devices.
 * The info binds its Context to the slot that holds the option, sorts before all siblings, and
 * creates no tool of its own.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    internal class DefaultOptionDashboardToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public DefaultOptionDashboardToolFactory() : base(DefaultOptionDashboardToolGuid)
        {
        }

        public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

        public override bool IsToolSupported(IDevice device)
        {
            // Only devices whose classifier type is Option qualify; a null device or classifier
            // throws.
            return device.Classifier.DeviceType == DeviceType.Option;
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
        {
            return new DefaultOptionDashboardToolInfo(device, option);
        }

        internal static Guid DefaultOptionDashboardToolGuid = new Guid("{EBADC6F0-B9C5-4D0C-ADB7-FCAC780DEDAC}");
    }

    internal class DefaultOptionDashboardToolInfo : ToolInfoBase
    {
        public DefaultOptionDashboardToolInfo(IWorkspaceDrive device, IDevice option) : base(device)
        {
            // Both tests must pass: the device must be an IOption, and its parent drive's slot at
            // SlotNumber must be an ISlot. Otherwise an error is logged and Context is left unset.
            if (option is Devices.IOption option2 && (option2.ParentDrive.Slot(option2.SlotNumber) is Slots.ISlot slot))
            {
                this.Context = slot;
            }
            else
            {
                Logger.Error("Default option dashboard device is not valid IOption or parent device slot invalid.");               
            }            

            this.Header = Properties.SR.DefaultOptionDashboardToolInfo_Header;
        }

        public override Guid Guid => DefaultOptionDashboardToolFactory.DefaultOptionDashboardToolGuid;

        /// <summary>
        /// int.MinValue sorts this entry ahead of any sibling with a higher Index.
        /// </summary>
        public override int Index => int.MinValue;

        public override string Category => ToolInfoBase.DriveSetupWorkspace;

        public override ToolType ToolType => ToolType.Standalone;

        /// <summary>
        /// No ITool is created for this entry.
        /// </summary>
        protected override ITool CreateTool()
        {
            return null;
        }
    }
}
