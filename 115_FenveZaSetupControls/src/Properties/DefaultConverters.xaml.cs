/*
 * Code-behind that loads this converter resource dictionary's XAML when it is constructed.
 */
using System.Windows;

namespace FenveZa.Setup.Controls.Properties
{
    public partial class DefaultConverters : ResourceDictionary
    {
        public DefaultConverters()
        {
            InitializeComponent();
        }
    }
}
