using System.Windows;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Templates
{
    /// <summary>
    /// This template selector returns the appropriate DataTemplate for an item in the Parameter Listings tree view
    /// </summary>
    public class ParametersTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _driveTemplate;
        private DataTemplate _virgoParameterFileTemplate;

        public DataTemplate DriveTemplate
        {
            get => _driveTemplate;
            set => _driveTemplate = value;
        }
        public DataTemplate VirgoParameterFileTemplate
        {
            get => _virgoParameterFileTemplate;
            set => _virgoParameterFileTemplate = value;
        }

      
        /// <summary>
        /// Overriden to return the correct DataTemplate based on the provided item
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // When an item is both an IDevice and an IParameterFile, the parameter file template
            // wins because this check runs second. Any other item, or an unset template property,
            // yields null.
            DataTemplate dataTemplate = null;
            if (item is IDevice)
            {
                dataTemplate = _driveTemplate;
            }
            if (item is IParameterFile)
            {
                dataTemplate = _virgoParameterFileTemplate;
            }

            return dataTemplate;
        }
    }
}
