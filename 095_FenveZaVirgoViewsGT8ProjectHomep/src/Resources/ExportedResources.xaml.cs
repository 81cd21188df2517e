using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Resources
{
  /// <summary>
  /// Interaction logic for ExportedResources.xaml.
  /// </summary>
  [Export(typeof(ResourceDictionary))]
  public partial class ExportedResources
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExportedResources"/> class.
    /// </summary>
    public ExportedResources()
    {
      // Loads the dictionary's XAML so the exported resource instance holds its declared
      // resources.
      InitializeComponent();
    }
  }
}
