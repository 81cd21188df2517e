using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Connect.Views.ProjectOverview.Resources
{
	/// <summary>
	/// Exported MEF resources that make available local styles to the shell for styling online status of the device.
	/// </summary>
	[Export(typeof(ResourceDictionary))]
	public partial class ExportedResources : ResourceDictionary
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ExportedResources()
		{
			// Loads the XAML styles; without this call the dictionary exported to the shell stays
			// empty.
			InitializeComponent();
		}
	}
}
