/*
 * Backs a WPF resource dictionary whose entries are declared in its paired XAML markup.
 */
namespace FenveZa.Core.OEMResources
{
    using System.Windows;

    public partial class OEMResourceFile : ResourceDictionary
    {
        public OEMResourceFile()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
