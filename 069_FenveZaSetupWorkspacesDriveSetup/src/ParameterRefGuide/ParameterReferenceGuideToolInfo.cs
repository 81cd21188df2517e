/*
 * Describes the parameter reference guide tool for a drive, or for a drive plus an option device,
 * with its header, GUID, index, category and icon. Both constructors set the same header, so the
 * two forms differ only in the option passed to the base class.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.ParameterRefGuide
{
    using System;
    using FenveZa.Common.Utils;
	using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    internal class ParameterReferenceGuideToolInfo : ToolInfoBase
    {
		public override ToolType ToolType => ToolType.Document;

        public ParameterReferenceGuideToolInfo(IWorkspaceDrive device, Devices.IDevice option) : base(device, option)
        {
            Header = SR.ParameterReferenceGuideToolInfo_Header;
        }

        public ParameterReferenceGuideToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = SR.ParameterReferenceGuideToolInfo_Header;
        }

        public override Guid Guid => ParameterReferenceGuideToolFactory.ParameterReferenceGuideToolGuid;
        public override int Index => ToolOrder.ParameterReference;
        public override string Category => "ParameterReferenceGuide";

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/UserGuide.png");

        protected override ITool CreateTool()
        {
            return null;
        }
    }
}
