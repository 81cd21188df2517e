using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Markup;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportedResources" /> class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the XAML dictionary; it is exported through MEF so the host can merge these
            // resources.
            InitializeComponent();
        }
    }
}
