/*
 * Code-behind whose constructor only loads the control's XAML, so no behaviour lives here.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Pid.F600
{
	public partial class PidPageView : UserControl
	{
		public PidPageView()
		{
			InitializeComponent();
		}
	}
}
