using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FenveZa.Common;

namespace FenveZa.Virgo.Views.Options.UF707CanopenViews.Resources {
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources {
        /// <summary>
        /// Initializes the <see cref="ExportedResources"/> class.
        /// </summary>
        public ExportedResources() {
            // Loads the entries declared in ExportedResources.xaml; without this call, the
            // ResourceDictionary exported through MEF would carry none of them.
            InitializeComponent();
        }
    }
}
