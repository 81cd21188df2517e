/*
 * Code-behind for a dashboard control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Common.SharedDashboard.Views
{
    public partial class DriveDashboardView : UserControl
    {
        public DriveDashboardView()
        {
            this.InitializeComponent();
        }
    }
}
