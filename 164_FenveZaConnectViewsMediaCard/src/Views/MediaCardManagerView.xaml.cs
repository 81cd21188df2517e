/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace FenveZa.Connect.Views.MediaCard.Views
{
    /// <summary>
    ///     Interaction logic for MediaCardManagerView.xaml
    /// </summary>
    public partial class MediaCardManagerView : UserControl
    {
        public MediaCardManagerView()
        {
            InitializeComponent();
        }
    }
}
