/*
 * Code-behind for a ConnectToolView whose constructor only loads its XAML layout.
 */
using FenveZa.Connect.Extensions;

namespace FenveZa.FeedbackSetup.Views
{
    public partial class MotorControlFeedback : ConnectToolView
    {
        public MotorControlFeedback()
        {
            InitializeComponent();
        }
    }
}
