/*
 * Code-behind for a user control with no members beyond a constructor that loads its markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for ParameterContentViewModelControl.xaml
    /// </summary>
    public partial class ParameterContentViewModelControl : UserControl
    {
        public ParameterContentViewModelControl()
        {
            this.InitializeComponent();
        }


    }
}
