using System.Windows.Controls;
using System.Windows.Input;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.GuidedSetup.PlcCm
{
    public partial class PlcCmView
    {
        /// <summary>
        /// A click on a tab header goes to that tab through the navigation service.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender as TabItem)?.DataContext is AoiTabItemViewModel tab)
            {
                _tabNavigationService?.GoToTab(tab.TabPageOrder);
            }
        }

        /// <summary>
        /// The tab header shows the tab's subtitle as its tooltip.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is TabItem tabItem && tabItem.DataContext is AoiTabItemViewModel tab)
            {
                tabItem.ToolTip = tab.SubTitle;
            }
        }
    }
}
