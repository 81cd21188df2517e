using System;
using FenveZa.Common.Utils;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics
{
    /// <summary>
    /// The diagnostics node of the drive setup tools: a folder without content of its own, whose children are
    /// the tools whose factories name it as their parent (the onboard scope). Its id is chosen (the tree gives
    /// none).
    /// </summary>
    internal class DiagnosticsToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        internal static Guid DiagnosticsToolGuid { get; } = new Guid("{3E1C7B52-9A0D-4F6B-8C21-5D4A7E9B0F13}");

        public DiagnosticsToolFactory()
            : base(DiagnosticsToolGuid)
        {
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DiagnosticsToolInfo(device);
        }
    }

    internal class DiagnosticsToolInfo : ToolInfoBase
    {
        public DiagnosticsToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = SR.DiagnosticsToolInfo_Header;
        }

        public override Guid Guid => DiagnosticsToolFactory.DiagnosticsToolGuid;

        public override string Category => "Diagnostics";

        public override int Index => ToolOrder.Diagnostic;

        public override ToolType ToolType => ToolType.Diagnostics;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Diagnostics.png");

        protected override ITool CreateTool()
        {
            return null;
        }
    }
}
