/*
 * The factory ties an onboard scope node to the diagnostics tool through ParentFactoryGuid and
 * hands out an OnboardScopeToolInfo for each drive. That info carries a localized header, an order
 * slot and the LogicalNode category. CreateTool returns null, so the node builds no tool of its
 * own.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope
{
    using System;
    using Setup.Tools;
    using Setup.Workspaces.DriveSetup.Tools.Diagnostics;

    internal class OnboardScopeToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        #region Constructors
        public OnboardScopeToolFactory()
            : base(OnboardScopeToolGuid)
        {
        }
        #endregion Constructors

        #region Fields

        /// <summary>
        /// A new Guid is built on each read, but the value never changes. The factory base and
        /// OnboardScopeToolInfo.Guid both use it, which keeps the factory and its info matched.
        /// </summary>
        internal static Guid OnboardScopeToolGuid => new Guid("{474ABAB8-1034-4579-AB39-D166DA3720E8}");

        #endregion Fields

        #region IToolFactory Interface
        /// <summary>
        /// Puts this node under the diagnostics tool rather than at the top level.
        /// </summary>
        public override Guid ParentFactoryGuid => DiagnosticsToolFactory.DiagnosticsToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device) => new OnboardScopeToolInfo(device);
        #endregion IToolFactory Interface
    }

    internal class OnboardScopeToolInfo : ToolInfoBase
    {
        public OnboardScopeToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = Properties.SR.OnboardScopeToolInfo_Header;
        }

        public override Guid Guid => OnboardScopeToolFactory.OnboardScopeToolGuid;

        /// <summary>
        /// The position among diagnostics children comes from the shared ToolOrder table.
        /// </summary>
        public override int Index => ToolOrder.DiagnosticsNode.OnboardScope;

        public override string Category => LogicalNode;

        public override ToolType ToolType => ToolType.DockableHeaderless;

        protected override ITool CreateTool()
        {
            return null;
        }
    }
}
