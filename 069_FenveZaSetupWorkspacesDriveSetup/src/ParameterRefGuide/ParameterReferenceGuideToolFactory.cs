/*
 * Registers the parameter reference guide tool and creates its info either for a drive alone or
 * for a drive plus an option device. It keeps the base parent GUID and the base support check.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.ParameterRefGuide
{
    using System;
    
    using FenveZa.Devices;
    using FenveZa.Setup.Tools;

    internal class ParameterReferenceGuideToolFactory : ToolFactory
    {
        internal static Guid ParameterReferenceGuideToolGuid = new Guid("{3A80B538-D100-47AE-939B-29FDDD239E5F}");

        public ParameterReferenceGuideToolFactory() : base(ParameterReferenceGuideToolGuid)
        {
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new ParameterReferenceGuideToolInfo(device);
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
        {
            return new ParameterReferenceGuideToolInfo(device, option);
        }
    }
}
