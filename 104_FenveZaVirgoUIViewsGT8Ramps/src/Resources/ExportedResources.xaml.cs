using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Resources
{
    /// <summary>
    /// A WPF resource dictionary for this activity view.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportedResources"/> class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the XAML dictionary. The class is exported through MEF, so the shell can merge
            // it into its resources.
            InitializeComponent();
        }
    }
}
