/*
 * Shows a transfer item's status either as an icon or as a progress bar, depending on whether the
 * status carries an icon; any other item goes to the base selector.
 */
using FenveZa.Services.TransferManager.UI.Advanced;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Services.TransferManager.UI.Selectors
{
    public class TransferItemStatusTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StatusIconDataTemplate { get; set; }
        public DataTemplate ProgressBarDataTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is TransferItemStatus)
            {
                var statusItem = item as TransferItemStatus;
                // A set icon takes priority; when the icon is null, the progress bar template is
                // used instead.
                if (statusItem.StatusIcon != null)
                    return this.StatusIconDataTemplate;
                else
                    return this.ProgressBarDataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
