/*
 * Code-behind for the analog channel tab. It exposes two IChannelTab properties, Orientation and
 * AllowArrangePlots, which raise change notifications only when their values change. Its
 * arrange-plots button opens a PlotSeriesWindow for the channel's device. While that dialog call
 * runs, the tab passes each allocation update from the window to the scope control.
 */
using System.Windows.Controls;
using FenveZa.Parameters;
using System.Windows;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// Interaction logic for AnalogChannelsTab.xaml
    /// </summary>
    public partial class AnalogChannelsTab : ScopeTab, IChannelTab
    {
        /// <summary>
        /// Starts at the enum's default value until a binding or caller sets it.
        /// </summary>
        private Orientation _orientation;

        #region IChannelTab
        public Orientation Orientation
        {
            get { return this._orientation; }
            set
            {
                // The equality guard skips the change notification when the same value is assigned
                // again.
                if (value == this._orientation)
                {
                    return;
                }

                this._orientation = value;
                this.OnPropertyChanged(nameof(Orientation));
            }
        }

        /// <summary>
        /// Defaults to true, so arranging plots is allowed until it is turned off.
        /// </summary>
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
                this.OnPropertyChanged(nameof(this.AllowArrangePlots));
            }
        }
        #endregion

        public AnalogChannelsTab()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The analog filter.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The analog filter.
        /// </returns>
        private bool OnAnalogFilter(IParameter parameter)
        {
            // Rejects every parameter, null included, because it returns false whatever the input.
            return false;
        }

        private void buttonArrangePlots_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when there is no scope control or no scope definition.
            if (this.ScopeControl?.ScopeDefinition != null)
            {
				// Only a ParameterDevice can open the dialog, because the window is built from its
				// Device; any other channel device is ignored.
				ParameterDevice parameterDevice = this.ChannelDevice as ParameterDevice;
				if (parameterDevice != null)
				{
					var window = new SeriesArrangement.PlotSeriesWindow(parameterDevice.Device);
					// The handler is attached only while ShowDialog runs and is detached
					// afterwards. Only updates raised during that call reach the scope control.
					window.AllocationsUpdated += this.PlotSeriesWindow_AllocationsUpdated;
					window.ShowDialog(this.ScopeControl.SeriesPlotterControl.MaxNumberOfViews, this.ScopeControl.ScopeDefinition, this.ChannelDevice, this.ScopeControl.IsStopped);
					window.AllocationsUpdated -= this.PlotSeriesWindow_AllocationsUpdated;
				}
			}
        }

		private void PlotSeriesWindow_AllocationsUpdated(object sender, SeriesArrangement.PlotSeriesViewModel.PlotSeriesUpdatedEventArgs e)
		{
			// Passes the new number of plots and the series list from the event arguments to the
			// scope control.
			this.ScopeControl.HandleSeriesAllocationsUpdate(e.NumberOfPlots, e.Series);
		}
	}
}
