namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Views
{
	using System.Windows.Controls;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;

    /// <summary>
    /// Represents a user control for displaying a good or bad message together with a 16x16 tick or cross icon
    /// </summary>
    /// <remarks>
    /// The 'StatusIconMessageView' is a <see cref="UserControl"/> that accepts a <see cref="StatusIconMessageViewModel"/> as the
    /// data context, from which to obtain the messages and icons.
    /// </remarks>
    public partial class StatusIconMessageView : UserControl
    {
        public StatusIconMessageView()
        {
            // This loads the XAML. The host supplies the StatusIconMessageViewModel that switches
            // between tick and cross.
            InitializeComponent();
        }
    }
}
