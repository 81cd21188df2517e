using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Core.OEMResources
{
    // Exported as the plain "OEM" dictionary the host (005 Bootstrapper.LoadOEMData) merges.
    [Export("OEM", typeof(ResourceDictionary))]
    public partial class OEMResourceFile : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the OEMResourceFile class.
        /// </summary>
        public OEMResourceFile()
        {
            // Loads the paired XAML markup; without it this dictionary stays empty.
            InitializeComponent();
        }
    }
}
