using System;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// ToolInfo creates tools for adjusting smart slot options.
    /// </summary>
    internal class EtherCATPDOMappingToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        #region Constructors

        public EtherCATPDOMappingToolInfo(IWorkspaceDrive device, FenveZa.Devices.IDevice option)
            : base(device, option)
        {
            Header = SR.EtherCATPDOMappingToolInfo_Header;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the unique GUID for this ToolInfo.
        /// </summary>
        public override Guid Guid
        {
            get { return EtherCATPDOMappingToolFactory.EtherCATPDOMappingToolGuid; }
        }

        /// <summary>
        /// Gets a value used to specify the order in which tools are added to the main window.
        /// Tools are added in ascending order as directed by this index.
        /// </summary>
        public override int Index
        {
            // The +4 sorts this tool after the EtherCAT setup tool (+1) within the same slot
            // block, so slot 1 gives Options + 104.
            get { return ToolOrder.Options + (Context as FenveZa.Devices.IDevice).SlotNumber * 100 + 4; }
        }

        #endregion

        bool IDriveSetupWorkspaceInfo.InitialTool
        {
            get
            {
                // Reported as true for every option this info is created for.
                return true;
            }
        }

        public override string Category
        {
            // Lists the tool in the drive setup workspace category.
            get { return ToolInfoBase.DriveSetupWorkspace; }
        }

        public override ToolType ToolType
        {
            get { return ToolType.Setup; }
        }

        /// <summary>
        /// Creates a new instance of the tool represented by this tool info.
        /// </summary>
        protected override ITool CreateTool()
        {
            return new EtherCATPDOMappingTool(this, Context as FenveZa.Devices.IDevice);
        }
    }
}
