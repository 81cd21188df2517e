/*
 * Code-behind for a resource dictionary exported through MEF as a ResourceDictionary. Its
 * constructor loads the XAML content.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Common.WPFUserControls.Resources
{
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
