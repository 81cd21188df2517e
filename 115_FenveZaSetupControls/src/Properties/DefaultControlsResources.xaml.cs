/*
 * Code-behind that loads this resource dictionary's XAML when it is constructed.
 */
using System.Windows;

namespace FenveZa.Setup.Controls.Properties
{
    public partial class DefaultControlsResources : ResourceDictionary
    {
        public DefaultControlsResources()
        {
            InitializeComponent();
        }
    }
}
