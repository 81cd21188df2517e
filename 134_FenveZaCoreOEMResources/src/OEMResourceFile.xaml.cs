using System.Windows;

namespace FenveZa.Core.OEMResources
{
    /// <summary>
    /// Interaction logic for OEMResourceFile.xaml
    /// </summary>
    public partial class OEMResourceFile : ResourceDictionary
    {
        public OEMResourceFile()
        {
            // Loads the entries declared in OEMResourceFile.xaml into this dictionary.
            InitializeComponent();
        }
    }
}
