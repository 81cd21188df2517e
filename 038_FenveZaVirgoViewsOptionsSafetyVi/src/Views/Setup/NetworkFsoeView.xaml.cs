using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for NetworkFsoeView.xaml
	/// </summary>
	public partial class NetworkFsoeView : UserControl {
		/// <summary>
		/// Builds the safety network link screen from its XAML.
		/// </summary>
		public NetworkFsoeView() {
			InitializeComponent();
		}
	}
}
