namespace FenveZa.Virgo.Views.Options.SafetyViews.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// An export for global styles in the application.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportedResources"/> class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the XAML-defined resources; MEF discovers this dictionary through the
            // ResourceDictionary export.
            this.InitializeComponent();
        }
    }
}
