namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Views
{
	using System.Windows.Controls;

    /// <summary>
    /// Represents a user control for displaying a group of messages, each together with a 16x16 icon to visually indicate information, warning, alert or error
    /// </summary>
    /// <remarks>
    /// The 'IconMessageGroupView' is a <see cref="UserControl"/> that accepts a <see cref="ViewModels.IconMessageGroupViewModel{TEnum}"/> as the
    /// data context, from which to obtain the messages and icons.
    /// </remarks>
    public partial class IconMessageGroupView : UserControl
    {
        public IconMessageGroupView()
        {
            // This loads the XAML. The data context is any IconMessageGroupViewModel instance
            // supplied by the host.
            InitializeComponent();
        }
    }
}
