/*
 * Code-behind for the math channel tab. It gives the same IChannelTab properties as the other
 * channel tabs, with notifications only on change. Its arrange-plots button opens a
 * PlotSeriesWindow for a ParameterDevice and relays the window's allocation updates to the scope
 * control while the dialog call is active.
 */
using System.Windows.Controls;
using System.Windows;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
	public partial class MathChannelsTab : ScopeTab, IChannelTab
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

		/// <summary>
		/// Defaults to true, so plot arrangement is allowed at first.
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
				this.OnPropertyChanged(nameof(AllowArrangePlots));
			}
		}
		#endregion

		public MathChannelsTab()
		{
			this.InitializeComponent();
		}

		private void ButtonArrangePlots_OnClick(object sender, RoutedEventArgs e)
		{
			// This requires ScopeControl to be set, because it is dereferenced directly; nothing
			// happens without a scope definition.
			if (this.ScopeControl.ScopeDefinition != null)
			{
				ParameterDevice parameterDevice = this.ChannelDevice as ParameterDevice;
				if (parameterDevice != null)
				{
					var window = new SeriesArrangement.PlotSeriesWindow(parameterDevice.Device);
					// The handler is attached only for the ShowDialog call, then detached so later
					// window events are not forwarded.
					window.AllocationsUpdated += this.PlotSeriesWindow_AllocationsUpdated;
					window.ShowDialog(this.ScopeControl.SeriesPlotterControl.MaxNumberOfViews, this.ScopeControl.ScopeDefinition, this.ChannelDevice, this.ScopeControl.IsStopped);
					window.AllocationsUpdated -= this.PlotSeriesWindow_AllocationsUpdated;
				}
			}
		}

		private void PlotSeriesWindow_AllocationsUpdated(object sender, SeriesArrangement.PlotSeriesViewModel.PlotSeriesUpdatedEventArgs e)
		{
			// Hands the updated plot count and series to the scope control.
			this.ScopeControl.HandleSeriesAllocationsUpdate(e.NumberOfPlots, e.Series);
		}
	}
}
