/*
 * Picks which of two settable templates renders an advanced transfer config view model: the
 * download template for a download config and the upload template for an upload config.
 */
using FenveZa.Services.TransferManager.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Services.TransferManager.UI.Selectors
{
    public class AdvancedTransferConfigTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DownloadConfigDataTemplate { get; set; }
        public DataTemplate UploadConfigDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AdvancedDownloadConfigViewModel)
                return this.DownloadConfigDataTemplate;
            else if (item is AdvancedUploadConfigViewModel)
                return this.UploadConfigDataTemplate;

            // Any other item, including null, gets no template.
            return null;
        }
    }
}
