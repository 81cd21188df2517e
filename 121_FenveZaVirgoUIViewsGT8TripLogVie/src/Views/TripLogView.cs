using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Views
{
	/// <summary>
	/// Interaction logic for TripLogView.xaml
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1724", Justification = "Types and namespace naming is fine as is")]
	public partial class TripLogView : UserControl
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="TripLogView"/> class.
		/// </summary>
		public TripLogView()
		{
			// Builds the named grid and scroll viewer elements declared in the XAML.
			InitializeComponent();
		}
	}
}
