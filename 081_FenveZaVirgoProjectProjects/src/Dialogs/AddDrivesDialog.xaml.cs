/*
 * Code-behind for a dialog defined entirely in XAML; the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Project.Projects.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDrivesDialog.xaml
    /// </summary>
    public partial class AddDrivesDialog
    {
        public AddDrivesDialog()
        {
            InitializeComponent();
        }
    }
}
