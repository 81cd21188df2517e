using System.Windows;
using System.Windows.Controls;
using FenveZa.Services.UI.Views;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Views
{
    /// <summary>
    /// Interaction logic for MotorSetupView.xaml
    /// </summary>
    public partial class MotorSetupView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorSetupView" /> class
        /// </summary>
        public MotorSetupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A tooltip is shown in its own popup outside the button's visual tree, so the button is
        /// stored in the tooltip's Tag for the tooltip to reach it. Nothing happens if the sender
        /// is not a Control or its tooltip is not a ViewToolTip.
        /// </summary>
        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            var control = sender as Control;
            if (control != null)
            {
                var toolTip = control.ToolTip as ViewToolTip;
                if (toolTip != null)
                {
                    toolTip.Tag = sender;
                }
            }
        }
    }
}
