/*
 * Code-behind for the safety status user control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Dashboard.View
{
    public partial class SafetyStatusView : UserControl
    {
        #region Constructors

        public SafetyStatusView()
        {
            InitializeComponent();
        }

        #endregion // Constructors
    }
}
