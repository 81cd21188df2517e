/*
 * Code-behind for a ConnectToolView whose constructor only loads its XAML.
 */
using FenveZa.Connect.Extensions;

namespace FenveZa.FeedbackSetup.Views
{
    public partial class FeedbackSetupView : ConnectToolView
    {
        public FeedbackSetupView()
        {
            InitializeComponent();
        }
    }
}
