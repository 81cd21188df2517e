/*
 * WPF user control code-behind that only loads its XAML-declared elements in the constructor.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PumpingMode.H300
{
	public partial class PumpingModePageView : UserControl
	{
		public PumpingModePageView()
		{
			InitializeComponent();
		}
	}
}
