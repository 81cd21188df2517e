/*
 * Lets the user pick a file from a file store directory and opens it in a parameter file editor
 * view on the device that owns that directory. Only parameter, macro parameter and custom list
 * extensions are opened. Any other file, or one the extension manager returns no info for, gets an
 * error message. The extension manager and view manager come from MEF imports, so they are only
 * set after composition.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using System.ComponentModel.Composition;
using FenveZa.Files;
using FenveZa.Service.Files.Filestore.Commands;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Extensions;
using FenveZa.Services.Files.Filestore.CTItems;
using FenveZa.Services.Files.Filestore.Strings;
using FenveZa.Services.UI.Views;
using Microsoft.Win32;
using System.Collections.Generic;

namespace FenveZa.Services.Files.Filestore.Commands.Files
{
    [ExportCommand("Project")]
    class OpenDirectorySpecificFileCommand : FileStoreBaseCommand
    {
        /// <summary>
        /// View id passed to the view manager when the editor view is looked up.
        /// </summary>
        private const string ParFileEditorInfo = "Virgo.UI.Views.Common.ParameterFileEditor";

        # region Imports
        
        [Import]
        private IFileExtensionManager _fileextensionmanager;

        [Import("Virgo.Activity.Project.ViewManager")]
        private IViewManager _viewManager;

        #endregion

        public OpenDirectorySpecificFileCommand()
            : base(SR.OpenIndependentFileCommand_ViewEdit, "OpenDirectorySpecificFileCommand", typeof(FileStoreBaseCommand))
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/OpenFolder.png");
        }

        public override int SortIndex
        {
            get { return 200; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always enabled; OnIsAvailable limits the command to directory items.
            return true;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (commandContext.Parameter is DirectoryCTItem)
            {
                return true;
            }
            return false;
        }


        protected override void OnExecute(CommandContext commandContext)
        {
            var filestoreDirectory = commandContext.Parameter as DirectoryCTItem;
            if (filestoreDirectory != null)
            {
                // Uses the same "description|pattern" pairs as the add command, starting in the
                // directory's own folder.
                var fileDialog = new OpenFileDialog
                {
                    Filter = filestoreDirectory.AddFilesFilter
                };

                fileDialog.InitialDirectory = filestoreDirectory.DirectoryPath;
                bool? result = fileDialog.ShowDialog();

                // A null or false result (cancel or close) ends the command with no message.
                if (result.HasValue && result.Value)
                {
                    var info = _fileextensionmanager.GetFileExtensionHandlerInfo(fileDialog.FileName);
                    if (info != null)
                    {
                        // Exact, case-sensitive comparison on the extension string returned by the
                        // manager.
                        if (info.Extension == ParameterFileExtensions.ParameterFile ||
                            info.Extension == ParameterFileExtensions.MacroParameterFile ||
                            info.Extension == ParameterFileExtensions.CustomListFile)
                        {
                            // Walks up the parent chain for an IDevice; with no device, or no
                            // registered editor view, the command returns without any message.
                            var device = CTItem.RecursiveParentLookup<IDevice>(filestoreDirectory) as IDevice;
                            if (device == null)
                            {
                                return;
                            }

                            var viewinfo = _viewManager.GetViewInfo<IViewInfo2>(ParFileEditorInfo);
                            if (viewinfo == null)
                            {
                                return;
                            }

                            // The editor receives the chosen path under the key "File".
                            var parameters = new Dictionary<string, object> { { "File", fileDialog.FileName } };

                            device.LaunchView(viewinfo, parameters);
                            return;
                        }
                    }

                    // Reached when the extension info is null or is not one of the three parameter
                    // types.
                    MessageDialog.Error(SR.OpenIndependentFileCommand_ParamMacroFilesOnly);
                }
            }
        }
    }
}
