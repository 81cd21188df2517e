using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.ViewModels;

namespace FenveZa.Virgo.Common.DriveControls.Selectors
{
    /// <summary>
    /// Chooses the template that edits a parameter's value in the listing's value column: a check
    /// box for a bit parameter, a number box for the other numeric types, and the read-only view
    /// for a parameter that cannot be written or holds a string.
    /// </summary>
    internal class ParameterEditingSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that edits a bit parameter.
        /// </summary>
        public DataTemplate BitEditingTemplate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that edits a numeric value.
        /// </summary>
        public DataTemplate NumericEditingTemplate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> that shows the value without editing it.
        /// </summary>
        public DataTemplate ViewingTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var dynamicParameter = item as DynamicParameterViewModel;
            if (dynamicParameter == null || dynamicParameter.Parameter == null)
            {
                return null;
            }

            var parameter = dynamicParameter.Parameter;
            if (!parameter.Writeable || parameter.Type == ParameterType.String)
            {
                return ViewingTemplate;
            }

            return parameter.Type == ParameterType.Bit ? BitEditingTemplate : NumericEditingTemplate;
        }
    }
}
