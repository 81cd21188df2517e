/*
 * Adds the delete action for a single scope file node. It is listed and enabled only for a
 * ScopeFileToolInfo. It asks for confirmation in a themed message box, and on Yes it passes the
 * file to its parent ScopeToolInfo's DeleteFile.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Commands
{
    using System;
    using QuaneniaSoftware.Windows.Controls;
    using System.Windows;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Setup.Commands;
    using FenveZa.Setup.Resources.Common.Strings;
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;
    using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

    /// <summary>
    /// Delete the scope file.
    /// </summary>
    internal class DeleteScopeToolCommand : IToolCommand
    {
        public string InternalName => typeof(DeleteScopeToolCommand).FullName;
        public System.Windows.Input.ICommand Command { get; }

        public object Header
        {
            get
            {
                return CommonStringsToStringConverter.GetString(CommonStrings.Delete); 
            }
        }

        public Uri ImageUri { get => null; }

        /// <summary>
        /// A value of 400 orders this entry after Save As (200) and before Export as CSV (500).
        /// </summary>
        public int SortIndex => 400;

        public DeleteScopeToolCommand()
        {
            this.Command = new DelegateCommand<IToolInfo>(this.OnExecute, this.OnCanExecute);
        }

        private bool OnCanExecute(IToolInfo parameter)
        {
            return parameter is ScopeFileToolInfo;
        }

        private void OnExecute(IToolInfo parameter)
        {
            // Deletion goes through the parent folder tool, so a file node whose parent is not a
            // ScopeToolInfo is left alone and no prompt appears.
            if (parameter.Parent is ScopeToolInfo scopeToolInfo)
            {
                // Any answer other than Yes leaves the file in place.
                if (QuaneniaSoftware.Windows.Controls.ThemedMessageBox.Show(SR.AreYouSureYouWantToDeleteScopeFile, SR.AreYouSureYouWantToDeleteScopeFileTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                scopeToolInfo.DeleteFile(parameter as ScopeFileToolInfo);
            }
        }

        public bool IsAvailable(object parameter) { return parameter is ScopeFileToolInfo; }
    }
}
