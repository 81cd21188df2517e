/*
 * Registers the performance tuning tool. The factory is keyed by PerformanceTuningToolGuid, which
 * PerformanceTuningToolInfo also returns as its Guid. It sits under the setup tool's factory and
 * builds one PerformanceTuningToolInfo for each drive it is given.
 */
using System;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance
{
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Resources;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    internal class PerformanceTuningToolFactory: ToolFactory, IDriveSetupToolFactory
    {
        static internal Guid PerformanceTuningToolGuid = new Guid("{380A5E72-D32A-4807-8FD9-0CA384CE38D8}");
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        public PerformanceTuningToolFactory() : base(PerformanceTuningToolGuid)
        {
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new PerformanceTuningToolInfo(device);
        }
    }
}
