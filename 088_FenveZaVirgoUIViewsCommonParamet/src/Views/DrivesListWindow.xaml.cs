using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenveZa.Devices;
using QuaneniaSoftware.Windows.Controls.Ribbon;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Views
{
    /// <summary>
    /// Lets the user pick one drive of a list; SelectedDrive is null until one is picked with OK.
    /// </summary>
    public partial class DrivesListWindow : RibbonWindow
    {
        public DrivesListWindow(IEnumerable<IDevice> drives, string title)
        {
            InitializeComponent();
            Title = title;
            DrivesList.ItemsSource = drives.ToList();
        }

        public IDevice SelectedDrive { get; private set; }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            SelectedDrive = DrivesList.SelectedItem as IDevice;
            if (SelectedDrive != null)
            {
                DialogResult = true;
            }
        }
    }
}
