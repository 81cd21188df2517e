using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.ViewModels;

namespace FenveZa.Virgo.Common.DriveControls.Selectors
{
    /// <summary>
    /// Represents a collection of template pairs used to generate the editing and viewing versions of the
    /// parameter Caption based upon the parameter type.
    /// </summary>
    internal class CaptionEditingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that presents an editable caption.
        /// </summary>
        public DataTemplate CaptionEditingTemplate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that presents a read-only caption.
        /// </summary>
        public DataTemplate CaptionViewingTemplate { get; set; }

        #region Public methods

        /// <summary>
        /// Selects the appropriate template based on the content provided.
        /// </summary>
        /// <param name="item">The data content.</param>
        /// <param name="container">The visual element for which to find the template.</param>
        /// <returns>The DataTemplate to present the data content provided.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both checks must pass; a null container or any item other than
            // DynamicParameterViewModel yields null, leaving WPF with no template from this
            // selector.
            var containerElement = container as FrameworkElement;
            var dynamicParameter = item as DynamicParameterViewModel;

            if (containerElement != null && dynamicParameter != null)
            {
                // Editability is read each time a template is selected; a later change to
                // IsEditable does not swap the template unless selection runs again. A null
                // Parameter on the view model throws here.
                return dynamicParameter.Parameter.IsEditable ? CaptionEditingTemplate : CaptionViewingTemplate;
            }

            return null;
        }
        #endregion
    }
}
