/*
 * One scope channel for the UI: an item that says what to record, plus display settings such as
 * colour, offset, scaling, axis range and line thickness. Every setter compares against the
 * current value and raises PropertyChanged only on a real change. SeriesDefinitionFromChannel
 * turns the item and the recording-related settings into the definition the scope engine records.
 * Clear resets the channel before stored channels are loaded into it.
 */
using System.Windows.Media;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Scope;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// One scope channel: what it records (its item) and how its trace is shown.
    /// </summary>
    public class ChannelViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Starts as the ParameterChannelItem built in the constructor and is null only if Item is
        /// later set to null.
        /// </summary>
        private IChannelItem _item;
        /// <summary>
        /// A new channel starts enabled, with a scale of 1 and a line thickness of 1. The other
        /// settings start at their type defaults.
        /// </summary>
        private bool _enabled = true;
        private int _viewIndex;
        private int _offset;
        private decimal _scalingFactor = 1M;
        private Color _viewColor;
        private bool _autoscale;
        private bool _fill;
        private double _yAxisMax;
        private double _yAxisMin;
        private float _plotLineThickness = 1f;

        /// <summary>
        /// The channel records the parameter (bit -1: the whole value), combined with parameterRight by the operator
        /// when that is given.
        /// </summary>
        public ChannelViewModel(int index, IDevice device, IParameter parameter, int bit = -1, IParameter parameterRight = null, int bitR = -1, SeriesOperator seriesOperator = SeriesOperator.Add)
        {
            Index = index;
            Device = device;
            // Passes every argument straight to ParameterChannelItem. Device is also kept on the
            // view model, where it can only be read.
            _item = new ParameterChannelItem(device, parameter, bit, parameterRight, bitR, seriesOperator);
        }

        /// <summary>
        /// Gets the position of the channel within its collection.
        /// </summary>
        public int Index { get; }

        public IDevice Device { get; }

        public IChannelItem Item
        {
            get => _item;
            set
            {
                // Uses the item's own Equals, so setting an item equal to the current one changes
                // nothing and raises no notification.
                if (Equals(value, _item)) return;
                _item = value;
                OnPropertyChanged(nameof(Item));
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        public int ViewIndex
        {
            get => _viewIndex;
            set
            {
                if (value == _viewIndex) return;
                _viewIndex = value;
                OnPropertyChanged(nameof(ViewIndex));
            }
        }

        public int Offset
        {
            get => _offset;
            set
            {
                if (value == _offset) return;
                _offset = value;
                OnPropertyChanged(nameof(Offset));
            }
        }

        public decimal ScalingFactor
        {
            get => _scalingFactor;
            set
            {
                // A decimal holds a factor such as 0.1 exactly, so it is compared and handed on
                // without binary rounding.
                if (value == _scalingFactor) return;
                _scalingFactor = value;
                OnPropertyChanged(nameof(ScalingFactor));
            }
        }

        public Color ViewColor
        {
            get => _viewColor;
            set
            {
                if (value == _viewColor) return;
                _viewColor = value;
                OnPropertyChanged(nameof(ViewColor));
            }
        }

        public bool Autoscale
        {
            get => _autoscale;
            set
            {
                if (value == _autoscale) return;
                _autoscale = value;
                OnPropertyChanged(nameof(Autoscale));
            }
        }

        public bool Fill
        {
            get => _fill;
            set
            {
                if (value == _fill) return;
                _fill = value;
                OnPropertyChanged(nameof(Fill));
            }
        }

        public double YAxisMax
        {
            get => _yAxisMax;
            set
            {
                // An exact double comparison: any different value, however close, raises the
                // notification.
                if (value == _yAxisMax) return;
                _yAxisMax = value;
                OnPropertyChanged(nameof(YAxisMax));
            }
        }

        public double YAxisMin
        {
            get => _yAxisMin;
            set
            {
                if (value == _yAxisMin) return;
                _yAxisMin = value;
                OnPropertyChanged(nameof(YAxisMin));
            }
        }

        public float PlotLineThickness
        {
            get => _plotLineThickness;
            set
            {
                if (value == _plotLineThickness) return;
                _plotLineThickness = value;
                OnPropertyChanged(nameof(PlotLineThickness));
            }
        }

        /// <summary>
        /// Gets or sets the last recorded (or loaded) trace of the channel.
        /// </summary>
        public ScopeTraceData TraceData { get; set; }

        /// <summary>
        /// The series the scope engine records for this channel; null when the item names nothing to record.
        /// </summary>
        public SeriesDefinition SeriesDefinitionFromChannel()
        {
            // CreateSeriesDataID is called once and its result reused. A null Item and a null id
            // both make the method return null.
            var dataId = Item?.CreateSeriesDataID();
            if (dataId == null)
            {
                return null;
            }
            // Only Enabled, Title, the id, Offset, ScalingFactor and ViewIndex go into the
            // definition. Colour, autoscale, fill, axis range and line thickness stay view-only
            // settings.
            return new SeriesDefinition
            {
                Enabled = Enabled,
                Title = Item.Title,
                DataId = dataId,
                Offset = Offset,
                ScalingFactor = ScalingFactor,
                ViewIndex = ViewIndex
            };
        }

        /// <summary>
        /// Empties the channel before stored channels are loaded into it: no left parameter, disabled, no trace.
        /// </summary>
        public void Clear()
        {
            // Only a ParameterChannelItem is reset. It is changed in place, so no Item
            // notification is raised, and its right-hand parameter, bit and operator stay as they
            // were.
            if (Item is ParameterChannelItem parameterChannelItem)
            {
                parameterChannelItem.Parameter = null;
                parameterChannelItem.Bit = -1;
            }
            // Goes through the Enabled setter, so bindings hear the change. TraceData raises no
            // notification.
            Enabled = false;
            TraceData = null;
        }
    }
}
