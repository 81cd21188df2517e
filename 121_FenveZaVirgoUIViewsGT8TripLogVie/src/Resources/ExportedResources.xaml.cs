using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Resources
{
	/// <summary>
	/// Resources exported to ITM.
	/// </summary>
	[Export(typeof(System.Windows.ResourceDictionary))]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public partial class ExportedResources
	{
		/// <summary>
		/// Construct and Initialise the instance.
		/// </summary>
		public ExportedResources()
		{
			// Loads the XAML dictionary so the entries exported through MEF exist when the
			// dictionary is imported.
			InitializeComponent();
		}
	}
}
