/*
 * Adds the Save As action for scope folder and scope file nodes. The entry is listed and enabled
 * for the same two types, and running it calls SaveAs on the node when the node is a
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
    /// Save the current scope info to a file.
    /// </summary>
    internal class SaveAsScopeToolCommand : IToolCommand
    {
        public string InternalName => typeof(SaveAsScopeToolCommand).FullName;
        public System.Windows.Input.ICommand Command { get; }

        public object Header
        {
            get
            {
                // The label reuses an existing common string resource.
                return CommonStringsToStringConverter.GetString(CommonStrings.ProductInstall_Save_disabled);
            }
        }

        public Uri ImageUri { get => null; }

        /// <summary>
        /// A value of 200 places this entry after the add actions at 100 and before Delete at 400.
        /// </summary>
        public int SortIndex => 200;

        public SaveAsScopeToolCommand()
        {
            this.Command = new DelegateCommand<IToolInfo>(this.OnExecute, this.OnCanExecute);
        }

        private bool OnCanExecute(IToolInfo parameter)
        {
            return parameter is ScopeFileToolInfo || parameter is ScopeToolInfo;
        }

        private void OnExecute(IToolInfo parameter)
        {
            // A node of either accepted type that is not a ScopeToolInfoBase is ignored without
            // any message.
            if (parameter is ScopeToolInfoBase scopeToolInfo)
            {
                scopeToolInfo.SaveAs();
            }
        }

        public bool IsAvailable(object parameter) { return parameter is ScopeFileToolInfo || parameter is ScopeToolInfo; }
    }
}
