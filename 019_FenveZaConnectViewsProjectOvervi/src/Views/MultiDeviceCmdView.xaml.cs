using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using FenveZa.Services.UI.Extension;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Connect.Views.ProjectOverview.Views
{
    /// <summary>
    /// Dialog showing a list of devices, closed with a single button.
    /// </summary>
    public partial class MultiDeviceCmdView : RibbonWindow
    {
        public MultiDeviceCmdView(MultiDeviceCmdViewModel vm)
        {
            // Owner is set before the window is shown, so the dialog stays above the main window
            // and centres on it.
            Owner = Application.Current.MainWindow;
            // SourceInitialized is the first point at which the window has a native handle, so
            // window-style changes are applied here rather than in the constructor.
            SourceInitialized += (o, e) => this.DisableMinimizeButton();
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// List is probably displayed below this methods opportunity to work out about the scroll bar.  So wait until the device list is loaded
        /// then work out the width of each column based off of the actual width and the column width
        /// </summary>
        private void DevicesList_Loaded(object sender, RoutedEventArgs e)
        {
            if (DevicesList.View is GridView gridView)
            {
                var scrollViewer = DevicesList.Parent as ScrollViewer;
                bool verticalVisible = scrollViewer != null && scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
                // Only the visible scroll bar's width is removed, so columns do not overflow and
                // add a horizontal bar.
                double vScrollBarWidth = verticalVisible ? SystemParameters.VerticalScrollBarWidth : 0;
                double actualWidth = DevicesList.ActualWidth - vScrollBarWidth;

                foreach (GridViewColumn column in gridView.Columns)
                {
                    // take a proportion of the available width 
                    column.Width = actualWidth / gridView.Columns.Count;
                }
            }
        }

        /// <summary>
        /// Close button event handler
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. It is only
            // valid when the window was opened with ShowDialog.
            DialogResult = true;
        }
    }
}
