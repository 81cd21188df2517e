/*
 * Factory for the safety documentation entry under the slot root, identified by a fixed GUID that
 * SafetyDocumentationToolInfo also returns. IsToolSupported gives false for every device without
 * reading it, and CreateToolInfo builds the matching info for the workspace drive and option.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Documentation;

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Documentation
{
     internal class SafetyDocumentationToolFactory : ToolFactory
    {
         public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;
        
         internal static Guid SafetyDocumentationToolGuid = new Guid("{1971F240-931E-46F5-8046-534E8BAB2AB6}");

         /// <summary>
         /// The parameterless constructor passes the static GUID to the base, so each instance
         /// reports the same identity.
         /// </summary>
         public SafetyDocumentationToolFactory()
            : base(SafetyDocumentationToolGuid)
        {
        }

         public override Boolean IsToolSupported(IDevice device)
        {
             return false;
        }

         public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
        {
            return new SafetyDocumentationToolInfo(device, option);
        }
    }
}
