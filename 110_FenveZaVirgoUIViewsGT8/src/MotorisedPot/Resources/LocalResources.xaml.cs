using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Resources
{
    /// <summary>
    /// Interaction logic for LocalResources.xaml
    /// </summary>
    public partial class LocalResources
    {
        /// <summary>
        /// Nothing to build here; the markup declares no resources.
        /// </summary>
        public LocalResources()
        {
        }
    }
}
