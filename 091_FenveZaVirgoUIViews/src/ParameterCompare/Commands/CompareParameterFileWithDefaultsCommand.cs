/*
 * Compares a selected parameter or macro parameter file with defaults, in the context of the
 * device the file belongs to. CompareHelper.GetDevice resolves that device from the command
 * parameter. OnCanExecute disables the command when no device is found, and OnExecute launches
 * nothing in that case. OnIsAvailable limits the command to the two parameter-file extensions,
 * compared case-insensitively. On execute the file must still exist on disk, and the file object
 * itself, not its path, is passed under FileToDefaultsArgument.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Parameters;
using FenveZa.Files;
using System.IO;
using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo;
using FenveZa.Devices;
using FenveZa.Core.Data;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Files;
using System.Collections.Generic;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    /// <summary>
    /// Compare parameter file with defaults command.
    /// </summary>
    [ExportCommand(new string[] { "Project" })]
    internal class CompareParameterFileWithDefaultsCommand : ParameterFileCompareCommands
    {
        #region Components

        public CompareParameterFileWithDefaultsCommand()
            : base(SR.CompareWithDefaultsCmdTitle, "Views.Compare.CompareFileWithDefaults", SR.CompareWithDefaultsCmdTooltip)
        { }

        #endregion

        #region Properties

        public override int SortIndex
        {
            get { return 400; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        public override Uri ImageUri
        {
            get { return _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/CompareDefaults.png")); }
        }

        #endregion

        #region Methods

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Returns false whenever no device is resolved, even for a valid file object, so
            // enabling needs both a device and an IFileObject.
            var device = CompareHelper.GetDevice(commandContext.Parameter); // Find device associated with file

            if (device == null)         // if no device return false, comparison impossible 
            {
                return false;
            }

            return commandContext.Parameter is IFileObject;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (commandContext.Parameter is IFileObject)
            {
                var extension = Path.GetExtension(((IFileObject)commandContext.Parameter).FilePath);

                // Extensions are compared with OrdinalIgnoreCase, so upper- and lower-case forms
                // of either parameter extension are accepted.
                if (string.Equals(extension, ParameterFileExtensions.ParameterFile, StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ParameterFileExtensions.MacroParameterFile, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var parent = commandContext.Parameter as IFileObject;

            if (parent != null)
            {
                // A missing file gives a warning and stops the command before the device is looked
                // up.
                if (!File.Exists(parent.FilePath))
                {
                    MessageDialog.Warning(SR.SelectedFileNotExistWarning);
                    return;
                }

                // Resolved again here rather than reused from OnCanExecute; a null device ends the
                // command without a message.
                var device = CompareHelper.GetDevice(commandContext.Parameter);
                if (device != null)
                {
                    // plug params in to view
                    var arguments = new Dictionary<string, object>()
                        {
                            {CompareHelper.FileToDefaultsArgument,parent}
                        };

                    // The same device serves as the launch target and as the device in the view
                    // info.
                    CompareHelper.DoLaunchView(device, new ParameterCompareViewInfo(device, arguments));
                }
            }
        }

        #endregion
    }
}
