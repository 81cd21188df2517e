/*
 * Exports this XAML resource dictionary through MEF. InitializeComponent loads its entries when
 * the dictionary is constructed.
 */
using System.Windows;
using System.ComponentModel.Composition;

namespace FenveZa.MotorSetup.Resources
{
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            this.InitializeComponent();
        }
    }
}
