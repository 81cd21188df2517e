using System.Windows.Controls;

namespace FenveZa.MotorSetup.Views
{
    /// <summary>
    /// The motor page of the motor and feedback view: motor type, stock, custom or manual motor, the search, the mode
    /// change question, the motor's parameters, saving a manual motor and the thermistor settings.
    /// </summary>
    public partial class MotorSetupView : UserControl
    {
        public MotorSetupView()
        {
            InitializeComponent();
        }
    }
}
