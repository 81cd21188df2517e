namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Views
{
	using System.Windows.Controls;

    /// <summary>
    /// Represents a user control for displaying a message together with a 16x16 icon to visually indicate information, warning, alert or error
    /// </summary>
    /// <remarks>
    /// The 'IconMessageView' is a <see cref="UserControl"/> that accepts a <see cref="ViewModels.IconMessageViewModel"/> as the
    /// data context, from which to obtain a message and icon.
    /// </remarks>
    public partial class IconMessageView : UserControl
    {
        public IconMessageView()
        {
            // This loads the XAML. The host supplies the IconMessageViewModel as data context.
            InitializeComponent();
        }
    }
}
