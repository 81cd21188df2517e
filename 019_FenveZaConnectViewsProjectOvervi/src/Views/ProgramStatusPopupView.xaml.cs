/*
 * Code-behind that only loads this control's XAML-defined layout through InitializeComponent, with
 * no other logic.
 */
using System.Windows.Controls;

namespace FenveZa.Connect.Views.ProjectOverview.Views
{
    public partial class ProgramStatusPopupView : UserControl
    {
        public ProgramStatusPopupView()
        {
            InitializeComponent();
        }
    }
}
