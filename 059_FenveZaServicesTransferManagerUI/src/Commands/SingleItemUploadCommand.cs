/*
 * Offers an upload command that is available for transferable items with no transferable children
 * and otherwise defers to the base availability check. Running it asks the item for an upload job
 * and hands that job to the transfer manager resolved from the container.
 */
using FenveZa.Services.Transfer;
using FenveZa.ActivityShell.Commands;
using System.Windows;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    public class SingleItemUploadCommand : Command
    {
        // Assign a name for this command.
        public SingleItemUploadCommand()
            : base("Upload", "SingleItemUploadCommand", typeof(Command), "Upload item from the target")
        {
        }

        protected override bool OnIsAvailable(ActivityShell.Commands.CommandContext commandContext)
        {
            // Items that have transferable children fail this check, but the base rule may still
            // enable them.
            if (commandContext != null && commandContext.Parameter != null
                && commandContext.Parameter is FenveZa.Transfers.ITransferableItem
                && !((FenveZa.Transfers.ITransferableItem)commandContext.Parameter).HasTransferableChildren)
            return true;
            return base.OnIsAvailable(commandContext);
        }

        /// <summary>
        /// Queues the item's upload job with the transfer manager, which runs it when the queue is free.
        /// </summary>
        protected override void OnExecute(ActivityShell.Commands.CommandContext commandContext)
        {
            // A null context, a null parameter or a non-transferable parameter all yield a null
            // job, so nothing is queued.
            var job = (commandContext?.Parameter as FenveZa.Transfers.ITransferableItem)?.GetTransferJob(FenveZa.Transfers.TransferDirection.Upload);
            if (job != null)
            {
                Core.IoC.GetInstance<FenveZa.Transfers.ITransferManager>().AddJob(job);
            }
        }
    }
}
