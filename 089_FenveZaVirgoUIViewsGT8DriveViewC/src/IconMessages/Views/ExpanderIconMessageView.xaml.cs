namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;

    /// <summary>
    /// Represents a user control for displaying a message together with a 16x16 icon to visually indicate information, warning, alert or error
    /// </summary>
    /// <remarks>
    /// The 'ExpanderIconMessageView' is a <see cref="UserControl"/> that accepts a <see cref="ExpanderIconMessageViewModel"/> as the
    /// data context, from which to obtain a message and icon, and optionally an expander header and tooltip.
    /// </remarks>
    public partial class ExpanderIconMessageView : UserControl
    {
        public ExpanderIconMessageView()
        {
            // This loads the control's XAML. The control sets no data context itself, so the host
            // must supply an ExpanderIconMessageViewModel.
            InitializeComponent();
        }
    }
}
