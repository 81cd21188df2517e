/*
 * Picks a terminal state template from the parameter value's precision. Above zero, it uses the
 * "analogueStatePresenter" resource; otherwise it uses "digitalStatePresenter".
 */
using FenveZa.Parameters;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    public class TerminalStateTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(
            object item,
            DependencyObject container)
        {
            var element = container as FrameworkElement;
#pragma warning disable IDE0019
            var param = item as IParameter;
#pragma warning restore IDE0019

            // Non-parameter items, or containers that are not FrameworkElement, get null.
            if (element != null && param != null)
            {
                return param.Value.Precision > 0
                    ? element.FindResource("analogueStatePresenter") as DataTemplate
                    : element.FindResource("digitalStatePresenter") as DataTemplate;
            }

            return null;
        }
    }
}
