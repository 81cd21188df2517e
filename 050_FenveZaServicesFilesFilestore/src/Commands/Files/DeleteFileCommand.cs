/*
 * Deletes the file behind a selected file store item after a Yes/No confirmation. For an item that
 * implements ILinkedFile, the link file's own location is deleted instead. When the parent
 * directory item has MonitorDirectory switched off, the tree node is removed by hand through
 * DirectoryCTItem.RemoveChild; with it on, this command leaves the tree unchanged. Failures are
 * shown in error dialogs, and a missing directory is treated as if the delete had succeeded.
 */
using System;
using System.IO;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Files;
using FenveZa.Service.Files.Filestore.Commands;
using FenveZa.Services.Files.Filestore.CTItems;
using FenveZa.Services.Files.Filestore.Strings;

namespace FenveZa.Services.Files.Filestore.Commands.Files
{
    #region Imports



    #endregion

    /// <summary>
    /// Command to delete a file from the current root filestore
    /// </summary>
    [ExportCommand("Project")]
    public class DeleteFileCommand : FileStoreBaseCommand
    {
        public DeleteFileCommand() : base(SR.DeleteFileCommandTitle, "FileStore.DeleteFileCommand", typeof(FileStoreBaseCommand))
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/delete16.png");
        }

        /// <summary>
        /// Of the commands here, add uses 100, open uses 200, delete folder uses 400 and delete
        /// file uses 500.
        /// </summary>
        public override int SortIndex
        {
            get { return 500; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // FileCTItem implements IFileObject, so file items qualify and DirectoryCTItem does
            // not.
            return commandContext.Parameter is IFileObject;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is IFileObject;
        }


        protected override void OnExecute(CommandContext commandContext)
        {
            // A parameter that passes the IFileObject check but is not a FileStoreItem makes the
            // command do nothing.
            var filestoreItem = commandContext.Parameter as FileStoreItem;
            if (filestoreItem != null)
            {
                var filepath = filestoreItem.FilePath;
                if (MessageDialog.YesNo(SR.DeleteFileConfirmMessage, SR.DeleteFileCommandTitle,
                MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // Null for an item with no DirectoryCTItem parent; in that case the tree is
                    // never touched here.
                    var dir = filestoreItem.Parent as DirectoryCTItem;
                    try
                    {
                        // if the file is a link file, delete the link file location instead
                        if (filestoreItem is ILinkedFile)
                        {
                            filepath = (filestoreItem as ILinkedFile).LinkFileLocation;
                        }

                        // File.Delete does not throw for a file that is already gone, so a missing
                        // file still reaches the removal step below.
                        File.Delete(filepath);

                        // manually removed the child if the directory on project open isn't being monitored
                        if (dir != null)
                        {
                            if (!dir.MonitorDirectory)
                            {
                                dir.RemoveChild(filestoreItem);
                            }
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // The file's folder no longer exists, so the item is removed under the
                        // same monitoring rule as a successful delete.
                        if (dir != null)
                        {
                            if (!dir.MonitorDirectory)
                            {
                                dir.RemoveChild(filestoreItem);
                            }
                        }
                    }
                    catch (IOException)
                    {
                        MessageDialog.Error(SR.DeleteFileGeneralException, SR.DeleteFailedTitle);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Also raised for a file marked read-only.
                        MessageDialog.Error(SR.DeleteFileFailedUnauthorisedException, SR.DeleteFailedTitle);
                    }
                    catch (Exception)
                    {
                        MessageDialog.Error(SR.DeleteFileGeneralException, SR.DeleteFailedTitle);
                    }
                }
            }
        }
    }
}
