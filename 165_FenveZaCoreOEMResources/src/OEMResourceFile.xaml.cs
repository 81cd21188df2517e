using System.Windows;
using FenveZa.Core.Contracts.OEMAppContracts;

namespace FenveZa.Core.OEMResources
{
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
