using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.TemplateSelectors
{
    /// <summary>
    /// Establishes a data template selector for input/output connections
    /// </summary>
    public class FunctionConnectionTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template to use when the connection option
        /// is not a selector; e.g. speed feedback scale
        /// </summary>
        public DataTemplate NonSelectorParameterDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template to use when the value is
        /// not connected via a safe output
        /// </summary>
        public DataTemplate UnassignedDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template to use when the value is
        /// not used
        /// </summary>
        public DataTemplate DisabledDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template to use when hyperlinking
        /// to the respective input or output
        /// </summary>
        public DataTemplate HyperlinkDataTemplate { get; set; }

        /// <summary>
        /// Returns a data template based on the state of the underlying
        /// connection i.e. unassigned, disabled or actively connected
        /// </summary>
        /// <param name="item">The connection to consider</param>
        /// <param name="container">The visual container</param>
        /// <returns>An appropriate data template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Output selectors always get the hyperlink template, whatever their value.
            if (item is OutputSelectorParameter)
            {
                return HyperlinkDataTemplate;
            }

            if (item is InputSelectorParameter)
            {
                var param = item as InputSelectorParameter;
                // Decimal equality is by value, so 0.000M matches any zero. Only exactly 0.001
                // selects the disabled template; every other value hyperlinks.
                if (param.Value == 0.000M)
                {
                    return UnassignedDataTemplate;
                }

                if (param.Value == 0.001M)
                {
                    return DisabledDataTemplate;
                }

                return HyperlinkDataTemplate;
            }

            // This check comes after both selector checks.
            if (item is SafetyParameter)
            {
                return NonSelectorParameterDataTemplate;
            }

            // Any other item gets no template.
            return null;
        }
    }
}
