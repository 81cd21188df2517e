using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.Motor
{
	/// <summary>
	/// The motor list of a motor type setup with its filter and the chosen motor's parameters; views for one motor type
	/// derive from it and arrange the columns of its MotorGrid.
	/// </summary>
	public partial class MotorTypeSetupView : UserControl
	{
		public MotorTypeSetupView()
		{
			InitializeComponent();
		}
	}
}
