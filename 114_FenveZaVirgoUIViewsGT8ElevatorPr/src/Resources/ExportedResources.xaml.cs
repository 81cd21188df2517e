namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// Exported so the shell merges it: the drive view host shows the travel profile's view model through it.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
