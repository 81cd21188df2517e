/*
 * Deletes a file store sub-directory and everything in it after confirmation, then removes its
 * node from the parent directory item. The command is only enabled when the directory's parent is
 * also a DirectoryCTItem, so a top-level store folder cannot be deleted. Monitoring is switched
 * off before deleting. Errors are shown in dialogs, and a folder that is already gone is treated
 * as deleted.
 */
using System;
using System.IO;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Service.Files.Filestore.Commands;
using FenveZa.Services.Files.Filestore.CTItems;
using FenveZa.Services.Files.Filestore.Strings;

namespace FenveZa.Services.Files.Filestore.Commands.Folders
{
    #region Imports

	using System.Windows;

	#endregion

	/// <summary>
	/// Command to delete a folder from the current root filestore
	/// </summary>
    [ExportCommand("Project")]
	public class DeleteFolderCommand : FileStoreBaseCommand
    {
		public DeleteFolderCommand() : base (SR.DeleteFolderCommandTitle, "FileStore.DeleteFolderCommand", typeof(FileStoreBaseCommand))
		{
		    ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/delete16.png");
		}

        public override int SortIndex
        {
            get { return 400; }
        }

		public override bool HasImage
		{
			get { return true; }
		}

		protected override bool OnCanExecute(CommandContext commandContext)
		{
            // only allow deleting sub-directories not top level directories
		    var dir = commandContext.Parameter as DirectoryCTItem;
            return dir != null && dir.Parent is DirectoryCTItem;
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
                var parentCTItem = filestoreDirectory.Parent as DirectoryCTItem;
                if (parentCTItem != null)
                {
                    // The path is read before the confirmation dialog is shown.
                    var path = (commandContext.Parameter as DirectoryCTItem).DirectoryPath;
                    if (MessageDialog.YesNo(SR.DeleteFolderConfirmMessage, SR.DeleteFolderConfirmMessageTitle,
                                                               MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        // The setter passes false down to every nested DirectoryCTItem, so their
                        // rename and change handlers skip Populate while the files are being
                        // removed.
                        filestoreDirectory.MonitorDirectory = false;
                        try
                        {
                            // The recursive flag deletes contained files and sub-folders; without
                            // it, a non-empty folder would raise an IOException.
                            Directory.Delete(path, true);
                            // RemoveChild first drops the visual node whose DataObject is this
                            // item, then removes the child itself.
                            parentCTItem.RemoveChild(filestoreDirectory);
                        }
                        catch (DirectoryNotFoundException)
                        {
                            parentCTItem.RemoveChild(filestoreDirectory);
                        }
                        catch (IOException)
                        {
                            // For example, a file in use. Some content may already be deleted, the
                            // node stays in the tree, and monitoring stays off.
                            MessageDialog.Error(SR.DeleteFailedIOException, SR.DeleteFailedTitle);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            MessageDialog.Error(SR.DeleteFailedUnauthorisedException, SR.DeleteFailedTitle);
                        }
                        catch (Exception)
                        {
                            MessageDialog.Error(SR.DeleteFailedGeneralException, SR.DeleteFailedTitle);
                        }
                    }
                }
            }
		}

	}
}
