using System;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// ToolInfo creates tools for adjusting smart slot options.
    /// </summary>
    internal abstract class EtherCATSetupToolInfo : ToolInfoBase
    {
        #region Constructors

        protected EtherCATSetupToolInfo(IWorkspaceDrive device, FenveZa.Devices.IDevice option)
            : base(device, option)
        {
            Header = SR.EtherCATSetupToolInfo_Header;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the unique GUID for this ToolInfo.
        /// </summary>
        public override Guid Guid
        {
            // Must equal the factory's GUID so that this info and its factory refer to the same
            // tool.
            get { return EtherCATSetupToolFactory.EtherCATSetupToolGuid; }
        }

        /// <summary>
        /// Gets a value used to specify the order in which tools are added to the main window.
        /// Tools are added in ascending order as directed by this index.
        /// </summary>
        public override int Index
        {
            // Each slot gets its own block of 100 after ToolOrder.Options. The +1 puts this tool
            // before the PDO mapping tool (+4) of the same slot, so slot 2 gives Options + 201.
            get { return ToolOrder.Options + (Context as FenveZa.Devices.IDevice).SlotNumber * 100 + 1; }
        }

        /// <summary>
        /// Gets an ID which references a topic in the online help user guide.
        /// </summary>
        public override string HelpId
        {
            get
            {
                // Key of the online help topic; the help link depends on this exact text.
                return "tool-EtherCATSetup";
            }
        }

        public override ToolType ToolType
        {
            get { return ToolType.Setup; }
        }

        /// <summary>
        /// Gets an icon to represent the tool.
        /// </summary>
        public override Uri ImageUri
        {
            get { return PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/EtherCATSetup.png"); }
        }

        #endregion

        /// <summary>
        /// Creates a new instance of the tool represented by this tool info.
        /// </summary>
        protected override ITool CreateTool()
        {
            return new EtherCATSetupTool(this, Context as FenveZa.Devices.IDevice);
        }
    }
}
