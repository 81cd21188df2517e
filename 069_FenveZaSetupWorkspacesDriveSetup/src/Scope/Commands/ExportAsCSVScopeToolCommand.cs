/*
 * Adds the export-to-CSV action for both a scope folder node (ScopeToolInfo) and a single scope
 * file node (ScopeFileToolInfo). Running it calls SaveAsCSV on the node when the node is a
 * ScopeToolInfoBase.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    using System;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Setup.Commands;
    using FenveZa.Setup.Resources.Common.Strings;
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;
    using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

    /// <summary>
    /// Exports a scope file as a CSV.
    /// </summary>
    internal class ExportAsCSVScopeToolCommand : IToolCommand
    {
        public string InternalName => typeof(SaveAsScopeToolCommand).FullName;
        public System.Windows.Input.ICommand Command { get; }

        public object Header
        {
            get
            {
                return SR.ExportAsCSV;
            }
        }

        public Uri ImageUri { get => null; }

        /// <summary>
        /// A value of 500 places this entry after Save As (200) and Delete (400).
        /// </summary>
        public int SortIndex => 500;

        public ExportAsCSVScopeToolCommand()
        {
            this.Command = new DelegateCommand<IToolInfo>(this.OnExecute, this.OnCanExecute);
        }

        private bool OnCanExecute(IToolInfo parameter)
        {
            return parameter is ScopeFileToolInfo || parameter is ScopeToolInfo;
        }

        private void OnExecute(IToolInfo parameter)
        {
            // The execute path tests the shared base type, so an accepted node that derives from
            // ScopeToolInfoBase is exported, and any other node is ignored.
            if (parameter is ScopeToolInfoBase scopeToolInfo)
            {
                scopeToolInfo.SaveAsCSV();
            }
        }

        public bool IsAvailable(object parameter) { return parameter is ScopeFileToolInfo || parameter is ScopeToolInfo; }
    }
}
