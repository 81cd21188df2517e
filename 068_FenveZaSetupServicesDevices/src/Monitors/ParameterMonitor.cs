using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Properties;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    /// <summary>
    /// IMonitor implementation that is based on a parameter.
    /// </summary>
    public class ParameterMonitor : IMonitor, INotifyPropertyChanged
    {
        private int _slotNumber;

        /// <summary>
        /// Gets or sets the slot number of the associated device.
        /// </summary>
        public int SlotNumber
        {
            get { return _slotNumber; }
            set { _slotNumber = value; }
        }

        private MonitorParameterDisplayModel _displayModel;
        public MonitorParameterDisplayModel DisplayModel
        {
            get { return _displayModel; }
            set
            {
                if (Object.Equals(value, _displayModel))
                    return;
                _displayModel = value;
                OnPropertyChanged();
            }
        }

        private IParameter _parameter;

        /// <summary>
        /// Gets or sets the parameter that this monitor shows.
        /// </summary>
        /// <remarks>
        /// When setting this property, the <see cref="SlotNumber"/> is automatically derived from
        /// the seted parameter, when possible.
        /// </remarks>
        public IParameter Parameter
        {
            get { return _parameter; }
            // The old parameter is unsubscribed before it is replaced, so that it no longer pushes
            // updates into this monitor. SetMonitoring is not called here, so a running monitor
            // must be stopped before the parameter is swapped. A PropertyChanged for "Parameter"
            // is raised after the derived properties have been updated.
            set
            {
                if (Object.Equals(value, _parameter))
                    return;

                // When assigned before, unregister property change event.
                if (_parameter != null)
                {
                    _parameter.PropertyChanged -= this.OnParameterPropertyChanged;
                }

                _parameter = value;

                if (_parameter == null)
                {
                    this.SlotNumber = 0;
                }
                else if (_parameter.ParentMenu != null && _parameter.ParentMenu.ParentDevice != null)
                {
                    this.SlotNumber = _parameter.ParentMenu.ParentDevice.SlotNumber;
                }

                // For a null parameter, Header and Value keep their previous contents.
                if (_parameter != null)
                {
                    _parameter.PropertyChanged += this.OnParameterPropertyChanged;
                    Header = _parameter.Keypad;
                    Value = ToValueString(_parameter);
                }
                // A new display model instance is built on every change, so DisplayModel always
                // raises a notification unless both the old and the new model are null.
                DisplayModel = DetermineParameterValueModel(value);
                OnPropertyChanged();
            }
        }

        private object _header;
        public object Header
        {
            get { return _header; }
            private set
            {
                if (Object.Equals(value, _header))
                    return;
                _header = value;
                OnPropertyChanged();
            }
        }

        private object _value;
        public object Value
        {
            get { return _value; }
            private set
            {
                if (Object.Equals(value, _value))
                    return;
                _value = value;
                OnPropertyChanged();
            }
        }

        private MonitorState _state;
        public MonitorState State
        {
            get { return _state; }
            private set
            {
                if (value == _state)
                    return;
                _state = value;
                OnPropertyChanged();
            }
        }

        private MonitorLayout _layout;
        public MonitorLayout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                if (value == _layout)
                    return;
                _layout = value;
                OnPropertyChanged();
            }
        }

        private Dock _dock;
        public Dock Dock
        {
            get
            {
                return _dock;
            }
            set
            {
                if (value == _dock)
                    return;
                _dock = value;
                OnPropertyChanged();
            }
        }

        public ParameterMonitor(IParameter parameter)
        {
            this.Parameter = parameter;
            if (parameter != null && parameter.ParentMenu != null && parameter.ParentMenu.ParentDevice != null)
            {
                this.SlotNumber = parameter.ParentMenu.ParentDevice.SlotNumber;
            }
        }

        /// <summary>
        /// Initiates monitoring.
        /// </summary>
        public void StartMonitoring()
        {
            // Without a parameter this does nothing, and State stays unchanged. The status is not
            // checked here, so Failed can only appear after the next parameter event.
            if (this.Parameter != null)
            {
                this.Parameter.SetMonitoring(this, true);
                this.State = MonitorState.Monitoring;
            }
        }

        /// <summary>
        /// Stops monitoring.
        /// </summary>
        public void StopMonitoring()
        {
            if (this.Parameter != null)
            {
                this.Parameter.SetMonitoring(this, false);
                this.State = MonitorState.Idle;
            }
        }

        /// <summary>
        /// Gets called when a property of the monitored parameter has changed.
        /// </summary>
        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs propertyEventArgs)
        {
            IParameter param = sender as IParameter;
            if (param != null)
            {
                // The state is recomputed only while monitoring has been started. Events that
                // arrive while Idle never move the monitor out of Idle. A Failed monitor returns
                // to Monitoring on the first event whose value reports StatusOk.
                if (this.State != MonitorState.Idle)
                {
                    // Update alarm state.
                    this.State = (param.Value.StatusOk == false) ? MonitorState.Failed : MonitorState.Monitoring;
                }

                // Update header and value accordingly.
                if (this.State == MonitorState.Monitoring)
                {
                    switch (propertyEventArgs.PropertyName)
                    {
                        // The value has changed:
                        case nameof(IParameter.Value):
                            Value = ToValueString(param);
                            break;
                        // The keypad has changed -> update the header
                        case nameof(IParameter.Keypad):
                            Header = param.Keypad;
                            break;
                    }
                }
            }
        }

        #region Models

        /// <summary>
        /// Gest the value of the specified parameter as formatted string.
        /// </summary>
        /// <param name="parameter">the parameter to read the value from.</param>
        /// <returns>a string representing the value.</returns>
        private static string ToValueString(IParameter parameter)
        {
            // A null parameter yields the unknown-value text, with no unit appended.
            string val = Properties.SR.UnknownParValue;
            if (parameter != null)
            {
                val = parameter.Value.ToString(parameter);
                // The unit is joined with a single space; for example, a value "12.5" with unit
                // "V" gives "12.5 V".
                if (String.IsNullOrEmpty(parameter.UnitSymbol) == false)
                    val += " " + parameter.UnitSymbol;
            }
            return val;
        }

        /// <summary>
        /// Determine the model to display the parameter.
        /// </summary>
        private MonitorParameterDisplayModel DetermineParameterValueModel(IParameter parameter)
        {
            // Null matches the cleared parameter and leaves no display model.
            if (parameter == null)
                return null;
            // Only a size of exactly 1 is shown as yes/no. Every other size, including 0, gets the
            // standard display.
            if (parameter.Size == 1)
                return new BooleanMonitorParameterDisplayModel(parameter);
            else
                return new StandardMonitorParameterDisplayModel(parameter);

        }

        #endregion Models

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies clients that a property value changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field.
        /// </summary>
        /// <param name="field">The field being changed.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if the value has changed; otherwise, False.</returns>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Returns false and raises nothing when the default comparer sees the values as equal.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion INotifyPropertyChanged
    }
}
