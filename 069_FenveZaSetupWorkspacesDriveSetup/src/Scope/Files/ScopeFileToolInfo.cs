/*
 * Describes one file under a scope folder as its own tool node, reusing the scope tool's guid,
 * category and dockable type. The parent, position and the file's name as header are fixed at
 * construction.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    using System;
    using Setup.Tools;

    public sealed class ScopeFileToolInfo : ScopeToolInfoBase
    {
        public ScopeFileToolInfo(IToolInfo parent, IWorkspaceDrive device, int index, FolderFileScope fileScope) : base(device)
        {
            Parent = parent;
            Index = index;
            // fileScope must be non-null with a FileInfo, because the header is read from it
            // before FileScope is stored.
            Header = fileScope.FileInfo.Name;
            FileScope = fileScope;
        }
        internal override bool SupportsChildFiles => true;
        public override string Category => "Scope";
        public override Guid Guid => ScopeToolFactory.ScopeToolGuid;
        public override int Index { get; }

        public override Setup.Tools.ToolType ToolType => ToolType.Dockable;
    }
}
