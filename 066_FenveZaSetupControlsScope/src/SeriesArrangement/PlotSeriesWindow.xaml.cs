using System;
using System.Windows;
using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Scope.SeriesArrangement
{
    /// <summary>
    /// Dialog that puts the scope channels on plots; the arrangement goes out through AllocationsUpdated when
    /// the user confirms it.
    /// </summary>
    public partial class PlotSeriesWindow
    {
        private readonly IDevice _device;
        private PlotSeriesViewModel _viewModel;

        public event EventHandler<PlotSeriesViewModel.PlotSeriesUpdatedEventArgs> AllocationsUpdated;

        public PlotSeriesWindow(IDevice device)
        {
            _device = device;
            InitializeComponent();
        }

        /// <summary>
        /// Shows the arrangement of the definition's channels over at most maxNumberOfViews plots; it can be
        /// applied only while the scope is stopped.
        /// </summary>
        public bool? ShowDialog(int maxNumberOfViews, ScopeDefinition definition, ChannelDevice channelDevice, bool isStopped)
        {
            _viewModel = new PlotSeriesViewModel(maxNumberOfViews, definition, isStopped);
            _viewModel.AllocationsUpdated += (s, e) => AllocationsUpdated?.Invoke(this, e);
            DataContext = _viewModel;
            return ShowDialog();
        }

        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Apply();
            DialogResult = true;
        }
    }
}
