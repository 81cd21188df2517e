using FenveZa.Services.Transfer;
using System.Windows;
using FenveZa.Services.Devices;
using FenveZa.Common.Utils;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// Download command for one item; it is offered whenever that item has no transferable
    /// children, so parents fall back to the base rules.
    /// </summary>
    public class SingleItemDownloadCommand : FileAndPhysicalDriveTransferCommand
    {
        // Assign a name for this command.
        public SingleItemDownloadCommand()
            : base("Download", "SingleItemDownloadCommand", typeof(FileAndPhysicalDriveTransferCommand),
            "Download item to the target")
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Download.png");
        }

        /// <summary>
        /// A null context, a null parameter or a non-transferable parameter never returns true here
        /// and always defers to the base check.
        /// </summary>
        protected override bool OnIsAvailable(ActivityShell.Commands.CommandContext commandContext)
        {
            // *** The download command should not be applicable to the root node as it doesn't seem
            //     to make sense.
            if (commandContext != null && commandContext.Parameter != null
                && commandContext.Parameter is FenveZa.Transfers.ITransferableItem
                && !((FenveZa.Transfers.ITransferableItem)commandContext.Parameter).HasTransferableChildren)
                return true;
            
            // Items with transferable children, and anything else, get the general file and drive
            // rules.
            return base.OnIsAvailable(commandContext);
        }
    }
}
