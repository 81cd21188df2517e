/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.H300
{
	public partial class BacNetPageView : UserControl
	{
		public BacNetPageView()
		{
			InitializeComponent();
		}
	}
}
