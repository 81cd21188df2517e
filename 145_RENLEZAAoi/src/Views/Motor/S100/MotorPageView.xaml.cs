/*
 * Code-behind adding no behaviour; the constructor only loads the XAML-defined element tree.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Motor.S100
{
	public partial class MotorPageView : UserControl
	{
		public MotorPageView()
		{
			InitializeComponent();
		}
	}
}
