/*
 * Adds the action that brings an existing scope file into a scope tool. It is listed and enabled
 * only for a ScopeToolInfo node, and running it calls that tool's AddExistingScopeFile.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    using System;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Setup.Commands;
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    /// <summary>
    /// Add an existing scope file to the list.
    /// </summary>
    internal class AddExistingScopeToolCommand : IToolCommand
    {
        public string InternalName => typeof(AddExistingScopeToolCommand).FullName;
        public System.Windows.Input.ICommand Command { get; }

        public Uri ImageUri { get => null; }

        public object Header
        {
            get
            {
                return SR.AddExistingScope;
            }
        }

        public int SortIndex => 100;

        public AddExistingScopeToolCommand()
        {
            this.Command = new DelegateCommand<IToolInfo>(this.OnExecute, this.OnCanExecute);
        }

        private bool OnCanExecute(IToolInfo parameter)
        {
            return parameter is ScopeToolInfo;
        }

        private void OnExecute(IToolInfo parameter)
        {
            // The call compiles against ScopeToolInfoBase, so AddExistingScopeFile is reachable
            // from that type.
            if (parameter is ScopeToolInfoBase scopeToolInfoBase)
            {
                scopeToolInfoBase.AddExistingScopeFile();
            }
        }

        public bool IsAvailable(object parameter)
        {
            // Availability uses the same test as OnCanExecute, so whenever the entry is listed it
            // is also enabled.
            return parameter is ScopeToolInfo;
        }
    }
}
