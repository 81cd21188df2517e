/*
 * Loads this assembly's XAML resource dictionary and exports it through MEF as a
 * ResourceDictionary for importers.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Properties
{
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            this.InitializeComponent();
        }
    }
}
