namespace FenveZa.Virgo.UI.Views.Common.ParameterCompare
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportedResources"/> class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the XAML resources; the class is exported as a ResourceDictionary so MEF
            // composition can discover it.
            this.InitializeComponent();
        }
    }
}
