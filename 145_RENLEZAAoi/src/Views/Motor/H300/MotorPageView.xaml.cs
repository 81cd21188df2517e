/*
 * WPF user control whose constructor only calls InitializeComponent to load its markup.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Motor.H300
{
	public partial class MotorPageView : UserControl
	{
		public MotorPageView()
		{
			InitializeComponent();
		}
	}
}
