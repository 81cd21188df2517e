/*
 * WPF user control code-behind with no logic of its own: constructing it only runs
 * InitializeComponent, which loads the XAML.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.OptionModule.WithReason
{
	public partial class OptionModuleWithSelectionReasonPageView : UserControl
	{
		public OptionModuleWithSelectionReasonPageView()
		{
			InitializeComponent();
		}
	}
}
