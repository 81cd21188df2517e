using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for SystemView.xaml
	/// </summary>
	public partial class SystemView : UserControl {
		/// <summary>
		/// Builds the safety system screen from its XAML.
		/// </summary>
		public SystemView() {
			InitializeComponent();
		}
	}
}
