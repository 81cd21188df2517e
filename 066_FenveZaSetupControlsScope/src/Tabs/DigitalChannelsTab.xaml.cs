/*
 * Code-behind for the digital channel tab, built the same way as the analog tab. Orientation and
 * AllowArrangePlots raise notifications only on real changes. The arrange-plots button opens a
 * PlotSeriesWindow for a ParameterDevice and forwards the window's allocation updates to the scope
 * control only while the dialog call runs. A filter method marks which parameters are excluded.
 */
using System.Windows.Controls;
using FenveZa.Parameters;

using System.Windows;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// Interaction logic for DigitalChannelsTab.xaml
    /// </summary>
    public partial class DigitalChannelsTab : ScopeTab, IChannelTab
    {
        private Orientation _orientation;

        #region IChannelTab
        public Orientation Orientation
        {
            get { return this._orientation; }
            set
            {
                if (value == this._orientation)
                {
                    return;
                }

                this._orientation = value;
                this.OnPropertyChanged(nameof(Orientation));
            }
        }

        private bool _allowArrangePlots = true;
        public bool AllowArrangePlots
        {
            get { return this._allowArrangePlots; }
            set
            {
                if (value == this._allowArrangePlots)
                {
                    return;
                }

                this._allowArrangePlots = value;
                this.OnPropertyChanged(nameof(AllowArrangePlots));
            }
        }
        #endregion

        public DigitalChannelsTab()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns false only for a non-null parameter whose Size is 1. For example, Size 1 gives
        /// false, while Size 2 or a null parameter gives true.
        /// </summary>
        private bool OnDigitalFilter(IParameter parameter)
        {
            if (parameter != null && parameter.Size == 1)
            {
                return false;
            }
            return true;
        }

        private void buttonArrangePlots_Click(object sender, RoutedEventArgs e)
        {
            // The scope control is dereferenced without a null check, so it must be set before
            // this button is used.
            if (this.ScopeControl.ScopeDefinition != null)
            {
                // Only a ParameterDevice opens the dialog; any other channel device leaves the
                // click without effect.
                ParameterDevice parameterDevice = this.ChannelDevice as ParameterDevice;
				if (parameterDevice != null)
				{
					var window = new SeriesArrangement.PlotSeriesWindow(parameterDevice.Device);
					// The subscription covers only the ShowDialog call and is removed right after
					// it.
					window.AllocationsUpdated += this.PlotSeriesWindow_AllocationsUpdated;
					window.ShowDialog(this.ScopeControl.SeriesPlotterControl.MaxNumberOfViews, this.ScopeControl.ScopeDefinition, this.ChannelDevice, this.ScopeControl.IsStopped);
					window.AllocationsUpdated -= this.PlotSeriesWindow_AllocationsUpdated;
				}

			}
        }

		private void PlotSeriesWindow_AllocationsUpdated(object sender, SeriesArrangement.PlotSeriesViewModel.PlotSeriesUpdatedEventArgs e)
		{
			// Forwards the plot count and series from the window to the scope control's allocation
			// handling.
			this.ScopeControl.HandleSeriesAllocationsUpdate(e.NumberOfPlots, e.Series);
		}
	}
}
