/*
 * Compares a selected parameter or macro parameter file against a second file the user picks.
 * OnIsAvailable admits only files whose extension matches either parameter-file extension,
 * case-insensitively, and only once the project view manager import is filled. OnExecute first
 * checks that the selected file still exists. It then picks the dialog filter and filestore from
 * the file's type hint and looks through the item's parents for a device to supply a starting
 * folder. Finally it opens the dialog and launches the compare view with both paths as
 * FileToFile1Argument and FileToFile2Argument.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Parameters;
using FenveZa.Files;
using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo;
using FenveZa.Devices;
using FenveZa.Core.Data;
using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Files;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using System.Diagnostics;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    internal class CompareFileWithFileCommand : ParameterFileCompareCommands
    {
        #region Fields

        #region MEF Variables

        /// <summary>
        /// ViewManager containing selected item
        /// </summary>
        [Import("Virgo.Activity.Project.ViewManager", typeof(IViewManager))]
        private IViewManager _projectViewManager;

        #endregion

        #endregion

        #region Components

        public CompareFileWithFileCommand()
            : base(SR.CompareTwoFileCommandTitle, "Views.Compare.CompareFileWithFile", SR.CompareTwoFileCommandTooltip)
        { }

        #endregion

        #region Properties

        public override int SortIndex
        {
            get { return 500; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        public override Uri ImageUri
        {
            get { return _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Compare.png")); }
        }

        #endregion

        #region Methods

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Enables the command for any IFileObject; the extension check is done separately in
            // OnIsAvailable.
            return commandContext.Parameter is IFileObject;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (commandContext.Parameter is IFileObject)
            {
                // _projectViewManager is read here only as a gate: until the import is filled, the
                // command reports itself unavailable.
                if (_projectViewManager != null)
                {
                    // Path.GetExtension returns the final extension with its dot, e.g.
                    // "dir\set.xyz" gives ".xyz", and OrdinalIgnoreCase lets ".XYZ" match as well.
                    var extension = Path.GetExtension(((IFileObject)commandContext.Parameter).FilePath);
                    if (string.Equals(extension, ParameterFileExtensions.ParameterFile, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(extension, ParameterFileExtensions.MacroParameterFile, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var file1 = commandContext.Parameter as IFileObject;
            if (file1 != null)
            {
                // A file missing from disk gives a warning and stops the command before any dialog
                // opens.
                if (!File.Exists(file1.FilePath))
                {
                    MessageDialog.Warning(SR.SelectedFileNotExistWarning);
                    return;
                }
                var ext = ParameterFileExtensions.ParameterFileFilterText;

                // Base lookup location 
                var fsId = FileStoreIdentifiers.ParameterFileStore;

                // Backup lookup location
                var initialPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // A macro file switches both the dialog filter and the filestore looked up below,
                // so the second file is picked from the macro store. A full parameter file keeps
                // the defaults set above.
                if (file1.FileTypeHint == KnownFileTypes.MacroParameterFile)
                {
                    ext = ParameterFileExtensions.MacroParameterFileFilterText;
                    fsId = FileStoreIdentifiers.MacroFileStore;
                }
                else if (file1.FileTypeHint != KnownFileTypes.ParameterFile)
                {
                    // Any other type hint only logs a debug message and carries on with the full
                    // parameter filter and store.
                    Command.Logger.Debug("Only macro and full parameters can be compared");
                }

                // Stays null when the selection is not a CTItem or has no IDevice among its
                // parents, and is still passed to the view launch below.
                IDevice device= null;

                // First Lookup up preferred filestore location from device
                var ctItem = commandContext.Parameter as CTItem;               
                if (ctItem != null)
                {
                    // The IDevice found among the item's parents supplies both the device handed
                    // to the view and the filestore path for the dialog.
                    var driveNode = CTItem.RecursiveParentLookup<IDevice>(ctItem);

                    if (driveNode != null)
                    {
                        // If found parameter file store
                        device = driveNode as IDevice;
                        var fsProvider = driveNode.GetChild<IFilestoreServiceProvider>(fsId);
                        // A null provider leaves the desktop as the starting folder.
                        if (fsProvider != null)
                        {
                            initialPath = fsProvider.Filestore.Path;
                        }
                    }
                }


                var dialog = new OpenFileDialog()
                {
                    Filter = ext,
                    InitialDirectory = initialPath//files only - nothing to do with selected directory
                };

                bool? result = dialog.ShowDialog();

                // Only a true result proceeds; cancelling gives false and ends the command.
                if (result.HasValue && result.Value == true)
                {
                    // The selected tree file is slot 1 and the dialog's choice is slot 2.
                    var arguments = new Dictionary<string, object>()
                            {
                                {CompareHelper.FileToFile1Argument,file1.FilePath},
                                {CompareHelper.FileToFile2Argument,dialog.FileName}
                            };
                    CompareHelper.DoLaunchView(device, new ParameterCompareViewInfo(device, arguments));
                }
            }
        }

        #endregion
    }
}
