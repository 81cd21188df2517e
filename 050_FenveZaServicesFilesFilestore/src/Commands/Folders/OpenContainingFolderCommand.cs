/*
 * Exports a command for the "Project" context that opens a directory item's folder through
 * Process.Start. The command is available and enabled only when its parameter is a
 * DirectoryCTItem. On execution it reads that item's DirectoryPath and launches it.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;

using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Services.Files.Filestore.CTItems;
using FenveZa.Services.Files.Filestore.Strings;
using FenveZa.Service.Files.Filestore.Commands;

namespace FenveZa.Services.Files.Filestore.Commands.Folders
{
    [ExportCommand(new[] { "Project" })]
    public class OpenContainingFolderCommand : FileStoreBaseCommand
    {
        public OpenContainingFolderCommand()
            : base(SR.OpenContainingFolderCommandTitle, "FileStore.OpenContainingFolderCommand", typeof(FileStoreBaseCommand))
        {
            // The icon URI is resolved relative to this assembly, and HasImage reports that an
            // image is present.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/OpenFolder.png");
        }

        public override bool HasImage
        {
            get
            {
                return true;
            }
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is DirectoryCTItem;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is DirectoryCTItem;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // The path stays empty unless the parameter passes the same DirectoryCTItem check used
            // by OnCanExecute.
            var path = "";
            if (commandContext.Parameter is DirectoryCTItem)
            {
                path = (commandContext.Parameter as DirectoryCTItem).DirectoryPath;
            }

            // A Win32Exception from the launch is caught and dropped, so the command ends without
            // any message.
            try
            {
                Process.Start(path);
            }
            catch (Win32Exception)
            {
            }
        }
    }
}
