using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.TemplateSelectors
{
    /// <summary>
    /// OverCurrentTripLevelTemplateSelector is a data template selector class to select item from combo box
    /// </summary>
    public class OverCurrentTripLevelTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the enum data template.
        /// </summary>
        /// <value>The enum data template.</value>
        public DataTemplate EnumDataTemplate
        {
            // If either template property is left unset, its parameter type also gets null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the numeric data template.
        /// </summary>
        /// <value>The numeric data template.</value>
        public DataTemplate NumericDataTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>DataTemplate.</returns>
        public override DataTemplate SelectTemplate( object item, DependencyObject container )
        {
            // Anything that is not an IParameter, null included, gets a null template.
            if ( item is IParameter )
            {
                // Enum parameters show as a list and Number parameters as a numeric field. Every
                // other parameter type gets null.
                switch ( ( item as IParameter ).Type )
                {
                    case ParameterType.Enum:
                        return EnumDataTemplate;
                    case ParameterType.Numeric:
                        return NumericDataTemplate;
                    default:
                        return null;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
