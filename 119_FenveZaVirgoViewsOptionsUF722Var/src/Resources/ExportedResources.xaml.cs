namespace FenveZa.Virgo.Views.Options.UF722VaranViews.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// Class encapsulating the view's resource dictionary code.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the ExportedResources class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the matching XAML so the exported dictionary holds its markup; without this
            // call the dictionary handed out through MEF stays empty.
            this.InitializeComponent();
        }
    }
}
