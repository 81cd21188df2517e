/*
 * Exposes the resources defined in this class's XAML to MEF as an exported ResourceDictionary,
 * loaded by InitializeComponent.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            this.InitializeComponent();
        }
    }
}
