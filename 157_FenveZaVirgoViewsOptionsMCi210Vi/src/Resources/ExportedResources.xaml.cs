/*
 * Loads this assembly's XAML resource dictionary and exports it through MEF as a
 * ResourceDictionary.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Views.Options.MCi210Views.Resources
{
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {

        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
