/*
 * Resource dictionary exported through MEF as a ResourceDictionary, loading its XAML contents in
 * the constructor.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Resources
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
