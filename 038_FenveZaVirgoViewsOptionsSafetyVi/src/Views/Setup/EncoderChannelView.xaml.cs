using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup {
	/// <summary>
	/// Interaction logic for EncoderChannelView.xaml
	/// </summary>
	public partial class EncoderChannelView : UserControl {
		/// <summary>
		/// Builds one encoder channel screen from its XAML.
		/// </summary>
		public EncoderChannelView() {
			InitializeComponent();
		}
	}
}
