/*
 * WPF user control code-behind; construction just builds the XAML-declared visual tree.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.HandOffAuto.F600
{
  
	public partial class HandOffAutoPageView : UserControl
	{
		public HandOffAutoPageView()
		{
			InitializeComponent();
		}
	}
}
