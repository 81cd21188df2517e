using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A parameter whose value is held here rather than read from the device each time: with
    /// <see cref="ParameterCacheMode.Value"/> a snapshot taken when created (or refreshed), with
    /// <see cref="ParameterCacheMode.Deferred"/> the writes not yet committed to the device.
    /// </summary>
    public class CachedParameter : ParameterViewModelBase, IParameter
    {
        private PValue _cachedValue;
        private bool _hasCachedValue;

        public CachedParameter(IParameter parameter, IDevice device, ParameterCacheMode mode) : base(parameter, device)
        {
            Mode = mode;
            if (mode == ParameterCacheMode.Deferred)
                parameter.PropertyChanged += OnBaseParameterPropertyChanged;
            Refresh();
        }

        public ParameterCacheMode Mode { get; }

        public override string LogicErrorText { get; protected set; }

        public override UiValidStatus CheckParameterState(object checkObject) => UiValidStatus.Valid;

        public override PValue Value
        {
            get => _hasCachedValue ? _cachedValue : base.Value;
            set => ((IParameter)this).SetValue(value);
        }

        ValueStatus IParameter.SetValue(PValue value)
        {
            var status = ValueStatus.Ok;
            if (Mode == ParameterCacheMode.Deferred)
            {
                _cachedValue = value;
                _hasCachedValue = true;
            }
            else
            {
                status = _baseParameter.SetValue(value);
                if (Mode == ParameterCacheMode.Value)
                    _cachedValue = _baseParameter.Value;
            }
            RaisePropertyChanged(nameof(Value));
            return status;
        }

        /// <summary>
        /// Value mode: takes a new snapshot of the device value. Deferred mode: drops the writes
        /// not yet committed, so the device value shows again.
        /// </summary>
        public void Refresh()
        {
            if (Mode == ParameterCacheMode.Value)
            {
                _cachedValue = _baseParameter.Value;
                _hasCachedValue = true;
            }
            else
            {
                _hasCachedValue = false;
            }
            RaisePropertyChanged(nameof(Value));
        }

        /// <summary>Writes a held (deferred) value to the device; with refresh the held value is then dropped.</summary>
        public ValueStatus Commit(bool refresh)
        {
            var status = ValueStatus.Ok;
            if (Mode == ParameterCacheMode.Deferred && _hasCachedValue)
                status = _baseParameter.SetValue(_cachedValue);
            if (refresh)
                Refresh();
            return status;
        }

        private void OnBaseParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Value) && !_hasCachedValue)
                RaisePropertyChanged(nameof(Value));
        }
    }
}
