/*
 * WPF user control that only loads its XAML layout when constructed, with no other code.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Pid.H300
{
	public partial class PidPageView : UserControl
	{
		public PidPageView()
		{
			InitializeComponent();
		}
	}
}
