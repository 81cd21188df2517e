/*
 * Gives every scope tool node its shared settings: scope category, dockable type, the factory's
 * guid and an image path. Each node starts with a default folder file scope and its child file
 * nodes. The standalone subclass overrides only the category and index. The workspace subclass
 * adds nothing beyond the constructor.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope
{
    using System;
    using System.IO;
    using Common.Extensions;
    using Common.Utils;
    using Files;
    using Setup.Tools;

    internal class StandaloneScopeToolInfo : ScopeToolInfo
    {
        #region ToolInfoBase Overriden
        public override string Category => "StandaloneScope";
        public override int Index => 1000;

        #endregion ToolInfoBase Overriden

        #region Constructors
        public StandaloneScopeToolInfo(IWorkspaceDrive device) : base(device)
        { }
        #endregion Constructors
    }

    internal class WorkspaceScopeToolInfo : ScopeToolInfo
    {
        #region Constructors
        public WorkspaceScopeToolInfo(IWorkspaceDrive device) : base(device)
        { }
        #endregion Constructors
    }

    internal abstract class ScopeToolInfo : ScopeToolInfoBase
    {
        #region IToolInfo Overriden

        internal override bool SupportsChildFiles => true;

        public override string Category => "Scope";

        public override ToolType ToolType => ToolType.Dockable;

        public override Guid Guid => ScopeToolFactory.ScopeToolGuid;

        /// <summary>
        /// nameof(Scope) yields "Scope", so the path resolves to Resources/Images/Scope.png
        /// relative to this assembly.
        /// </summary>
        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri($"Resources/Images/{nameof(Scope)}.png");
        #endregion IToolInfo Overriden

        #region Constructors
        protected ScopeToolInfo(IWorkspaceDrive device) : base(device)
        {
            // FileScope must be set before PopulateChildFiles runs, since the child files are
            // listed from this scope.
            FileScope = new FolderFileScope { FileInfo = new FileInfo(DefaultScopeFileName) };
            PopulateChildFiles();
        }
        #endregion Constructors
    }
}
