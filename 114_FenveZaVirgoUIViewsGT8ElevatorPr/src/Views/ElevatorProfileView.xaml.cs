using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Views
{
    /// <summary>
    /// The travel profile's screen: the speed curve with its segments and speed editors, the ramps and the
    /// profile's parameters.
    /// </summary>
    public partial class ElevatorProfileView : UserControl
    {
        public ElevatorProfileView()
        {
            InitializeComponent();
        }
    }
}
