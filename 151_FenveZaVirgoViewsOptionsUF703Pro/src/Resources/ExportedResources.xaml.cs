/*
 * Exports this XAML resource dictionary through MEF under the ResourceDictionary contract, so a
 * composition container can supply it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Markup;


namespace FenveZa.Virgo.Views.Options.UF703ProfibusViews.Resources
{
	/// <summary>
	/// Interaction logic for ExportedResources.xaml
	/// </summary>
	[Export(typeof(ResourceDictionary))]
	public partial class ExportedResources : ResourceDictionary
	{
		public ExportedResources()
		{
			// Fills the dictionary from its XAML markup.
			this.InitializeComponent();
		}
	}
}
