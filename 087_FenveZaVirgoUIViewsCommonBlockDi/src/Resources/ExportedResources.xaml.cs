/*
 * Exports this XAML resource dictionary through MEF and loads its markup in the constructor.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Resources
{
  [Export(typeof(ResourceDictionary))]
  public partial class ExportedResources : ResourceDictionary
  {
    public ExportedResources()
    {
      InitializeComponent();
    }
  }
}
