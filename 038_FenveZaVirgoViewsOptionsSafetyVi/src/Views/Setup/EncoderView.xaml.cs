using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for EncoderView.xaml
	/// </summary>
	public partial class EncoderView : UserControl {
		/// <summary>
		/// Builds the encoder screen holding both channel views.
		/// </summary>
		public EncoderView() {
			InitializeComponent();
		}
	}
}
