/*
 * Chooses the template for the main action button of an advanced transfer command, first by the
 * command's kind (start, cancel or cancelling) and then by its direction. Each of the six settable
 * template properties covers one pairing of kind and direction. An item that is not one of those
 * three command types gets null.
 */
using FenveZa.Services.TransferManager.UI.Advanced.Commands;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Services.TransferManager.UI.Selectors
{
    public class AdvancedTransferMainButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DownloadButtonDataTemplate { get; set; }
        public DataTemplate UploadButtonDataTemplate { get; set; }
        public DataTemplate CancelDownloadButtonDataTemplate { get; set; }
        public DataTemplate CancelUploadButtonDataTemplate { get; set; }
        public DataTemplate CancellingDownloadButtonDataTemplate { get; set; }
        public DataTemplate CancellingUploadButtonDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is AdvancedTransferCommand)
            {
                // The direction is read once up front because all three branches split on it the
                // same way.
                var direction = ((AdvancedTransferCommand)item).Direction;

                if (item is StartAdvancedTransferCommand)
                {
                    // Only Upload maps to the upload template; every other direction value falls
                    // to the download template.
                    if (direction != Transfers.TransferDirection.Upload)
                        return this.DownloadButtonDataTemplate;
                    else
                        return this.UploadButtonDataTemplate;
                }
                else if (item is CancelAdvancedTransferCommand)
                {
                    if (direction != Transfers.TransferDirection.Upload)
                        return this.CancelDownloadButtonDataTemplate;
                    else
                        return this.CancelUploadButtonDataTemplate;
                }
                else if (item is CancellingAdvancedTransferCommand)
                {
                    if (direction != Transfers.TransferDirection.Upload)
                        return this.CancellingDownloadButtonDataTemplate;
                    else
                        return this.CancellingUploadButtonDataTemplate;
                }
            }

            // Reached for items that are not commands and for command subtypes outside the three
            // handled kinds.
            return null;
        }
    }
}
