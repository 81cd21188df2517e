/*
 * Copies or links files chosen by the user into a file store directory, then rebuilds that
 * directory's tree. Where the common file dialog is supported, it is used with multi-select and
 * filters taken from AddFilesFilter. When links are enabled, that dialog also shows a copy/link
 * radio list. Otherwise the classic OpenFileDialog is used, followed by a Yes/No/Cancel question:
 * Yes copies, No links. Both paths call AddFilesToDirectory and then Initialise, which clears and
 * repopulates the children from disk and refreshes the visual structure.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Service.Files.Filestore.Commands;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore.CTItems;
using FenveZa.Services.Files.Filestore.Strings;

namespace FenveZa.Services.Files.Filestore.Commands.Folders
{
    #region Imports

    using System.ComponentModel.Composition;
    using Microsoft.WindowsAPICodePack.Dialogs;
	using Microsoft.WindowsAPICodePack.Dialogs.Controls;

    #endregion


    /// <summary>
    /// Adds the selected file to the directory
    /// </summary>
    [ExportCommand("Project")]
	public class AddFileToFolderCommand : FileStoreBaseCommand
    {
		public AddFileToFolderCommand() : base (SR.AddCommandTitle, "FileStore.AddFileToFilestoreFolder", typeof(FileStoreBaseCommand))
		{
		    ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/AddFile.png");
		}

		public override bool HasImage
		{
			get { return true; }
		}

        public override int SortIndex
        {
            get { return 100; }
        }

		/// <summary>
		/// IsReadOnly reads the folder attributes from disk on every call, so the enabled state
		/// follows the current ReadOnly flag.
		/// </summary>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
            // Enabled only when IsReadOnly returns false for the folder.
            return commandContext.Parameter is DirectoryCTItem && !(commandContext.Parameter as DirectoryCTItem).IsReadOnly;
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
			DirectoryCTItem directory = commandContext.Parameter as DirectoryCTItem;

            // null check
            if (directory == null)
            {
                // Throws rather than returning quietly; OnIsAvailable normally keeps non-directory
                // parameters from reaching this point.
                throw new System.NullReferenceException("[Add To Filestore Command] The directory object is null");
            }

		    if (CommonFileDialog.IsPlatformSupported)
		    {
                // Create the file dialog
		        var dialog = new CommonOpenFileDialog
		        {
		            Title = SR.AddFilesDialogTitle
		        };

		        // Get the filter list
		        var list = directory.AddFilesFilter.Split('|');
		        // Steps through the split filter two entries at a time as description/pattern
		        // pairs, so the string needs an even number of parts. For example, "All files
		        // (*.*)|*.*|App Files (*.app)|*.app" splits into 4 parts, giving i = 0 and i = 2
		        // and therefore two filters.
		        for (int i = 0; i < list.Length; i +=2)
		        {
		            dialog.Filters.Add(new CommonFileDialogFilter(list[i], list[i + 1]));
		        }
                dialog.Multiselect = true;
                dialog.InitialDirectory = directory.DirectoryPath;
		        // Index 0 means copy and index 1 means link. The list is only added to the dialog
		        // when links are enabled.
		        var radioButtonList = new CommonFileDialogRadioButtonList();
		        if (directory.EnableLinks)
		        {
		            radioButtonList.Items.Add(new CommonFileDialogRadioButtonListItem(SR.CopyFileRadioText));
		            radioButtonList.Items.Add(new CommonFileDialogRadioButtonListItem(SR.LinkFileRadioText));
		            radioButtonList.SelectedIndex = 0;
		            dialog.Controls.Add(radioButtonList);
		        }

		        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
		        {
		            if (dialog.FileNames != null)
		            {
		                // With links disabled, the radio selection is ignored and files are always
		                // copied.
		                if (!directory.EnableLinks || radioButtonList.SelectedIndex == 0)
		                {
		                    // Copying skips any file whose name already exists in the folder,
		                    // without a message. Missing source files are reported one by one.
		                    directory.AddFilesToDirectory(dialog.FileNames);
		                }
                        else
		                {
                            directory.AddFilesToDirectory(dialog.FileNames, true);
		                }
		            }
		            // Runs after any OK result, rebuilding every child item and sub-directory from
		            // disk.
		            directory.Initialise();
		        }
		    }
		    else // standard dialog (XP or lower)
		    {
                var fileDialog = new OpenFileDialog
                {
                    Multiselect = true,
                    Title = SR.AddFilesDialogTitle,
                    Filter = directory.AddFilesFilter
                };

		        var result = fileDialog.ShowDialog();
                if (result != null && (result.Value && fileDialog.FileNames != null))
                {
                    // Yes copies, No links, and Cancel or closing the dialog leaves the folder
                    // unchanged.
                    var copyOrLink = MessageDialog.Show(
                        SR.CopyOrLinkQuestion, SR.AddFilesDialogTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question,
                        MessageBoxResult.Yes);
                    if (copyOrLink == MessageBoxResult.Yes)
                    {
                        directory.AddFilesToDirectory(fileDialog.FileNames);
                        directory.Initialise();
                    }
                    else if (copyOrLink == MessageBoxResult.No)
                    {
                        directory.AddFilesToDirectory(fileDialog.FileNames, true);
                        directory.Initialise();
                    }
                    else
                    {
                        // Cancel returns without repopulating the directory.
                        return;
                    }
		        }
		    }
		}
	}
}
