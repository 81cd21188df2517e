/*
 * Exposes the compiled XAML resource dictionary as a MEF export of ResourceDictionary, so a
 * composition container can import and merge it.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(System.Windows.ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}   
