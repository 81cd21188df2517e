using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.Scope.SeriesArrangement
{
    /// <summary>
    /// Arranges the defined channels of a scope definition over a number of plots (views).
    /// </summary>
    public class PlotSeriesViewModel : PropertyChangedBase
    {
        public class PlotSeriesUpdatedEventArgs : EventArgs
        {
            public int NumberOfPlots { get; }

            /// <summary>
            /// Gets the arranged channels; each one's ViewIndex is the plot it is shown on.
            /// </summary>
            public IList<ChannelViewModel> Series { get; }

            public PlotSeriesUpdatedEventArgs(int numberOfPlots, IList<ChannelViewModel> series)
            {
                NumberOfPlots = numberOfPlots;
                Series = series;
            }
        }

        private int _numberOfPlots;

        public event EventHandler<PlotSeriesUpdatedEventArgs> AllocationsUpdated;

        /// <summary>
        /// Takes the channels of the definition that record something; the plots in use (highest view index + 1)
        /// give the starting number of plots.
        /// </summary>
        public PlotSeriesViewModel(int maxNumberOfViews, ScopeDefinition definition, bool isStopped)
        {
            MaxNumberOfPlots = Math.Max(1, maxNumberOfViews);
            Series = definition.Channels.Where(c => c.Item?.CreateSeriesDataID() != null).ToList();
            CanApply = isStopped;
            _numberOfPlots = Math.Min(MaxNumberOfPlots, Series.Count == 0 ? 1 : Series.Max(c => c.ViewIndex) + 1);
        }

        public int MaxNumberOfPlots { get; }

        public IEnumerable<int> PlotCounts => Enumerable.Range(1, MaxNumberOfPlots);

        /// <summary>
        /// Gets the view indices a channel can be put on for the current number of plots.
        /// </summary>
        public IEnumerable<int> ViewIndices => Enumerable.Range(0, NumberOfPlots);

        public IList<ChannelViewModel> Series { get; }

        /// <summary>
        /// Gets whether the arrangement can be applied: only while the scope is not recording.
        /// </summary>
        public bool CanApply { get; }

        /// <summary>
        /// Fewer plots move the channels of the dropped plots onto the last remaining one.
        /// </summary>
        public int NumberOfPlots
        {
            get => _numberOfPlots;
            set
            {
                value = Math.Max(1, Math.Min(MaxNumberOfPlots, value));
                if (value == _numberOfPlots) return;
                _numberOfPlots = value;
                foreach (var channel in Series.Where(c => c.ViewIndex >= value))
                {
                    channel.ViewIndex = value - 1;
                }
                OnPropertyChanged(nameof(NumberOfPlots));
                OnPropertyChanged(nameof(ViewIndices));
            }
        }

        public void Apply()
        {
            if (CanApply)
            {
                AllocationsUpdated?.Invoke(this, new PlotSeriesUpdatedEventArgs(NumberOfPlots, Series));
            }
        }
    }
}
