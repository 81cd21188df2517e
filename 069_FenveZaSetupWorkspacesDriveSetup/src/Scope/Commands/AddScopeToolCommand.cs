/*
 * Adds the action that creates an empty scope under a scope tool. Running it calls AddEmptyScope
 * on a ScopeToolInfo, and any other node is ignored.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    using System;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Setup.Commands;
    using FenveZa.Setup.Resources.Common.Strings;
    using FenveZa.Setup.Tools;

    /// <summary>
    /// Adds a new scope to the view list.
    /// </summary>
    internal class AddScopeToolCommand : IToolCommand
    {
        public string InternalName => typeof(AddScopeToolCommand).FullName;
        public System.Windows.Input.ICommand Command { get; }

        public object Header
        {
            get
            {
                // The label comes from the shared common strings, not from this workspace's own
                // resources.
                return CommonStringsToStringConverter.GetString(CommonStrings.Add_FolderCommand);
            }
        }

        public Uri ImageUri { get => null; }

        public int SortIndex => 100;

        public AddScopeToolCommand()
        {
            this.Command = new DelegateCommand<IToolInfo>(this.OnExecute, this.OnCanExecute);
        }

        private void OnExecute(IToolInfo parameter)
        {
            if (parameter is ScopeToolInfo scopeToolInfo)
            {
                scopeToolInfo.AddEmptyScope();
            }
        }

        private bool OnCanExecute(IToolInfo parameter)
        {
            return parameter is ScopeToolInfo;
        }

        public bool IsAvailable(object parameter)
        {
            // Listing depends on SupportsChildFiles, so a tool that returns false, such as
            // PerformanceTuningToolInfo, never shows this entry. Enabling it still requires a
            // ScopeToolInfo.
            return parameter is ScopeToolInfoBase scopeToolInfoBase && scopeToolInfoBase.SupportsChildFiles;
        }
    }
}
