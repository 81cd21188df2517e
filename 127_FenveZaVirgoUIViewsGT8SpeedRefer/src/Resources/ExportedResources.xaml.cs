/*
 * Exports this XAML resource dictionary to MEF under the ResourceDictionary contract, and the
 * constructor loads its XAML content through InitializeComponent.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources 
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
