using System;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A parameter whose value is held here rather than read from the device each time: with
    /// <see cref="ParameterCacheMode.Value"/> a snapshot taken when created (or refreshed), with
    /// <see cref="ParameterCacheMode.Deferred"/> the writes not yet committed to the device.
    /// <see cref="OriginalValue"/> is the device value when the cache was last taken or committed.
    /// </summary>
    public class CachedParameter : ParameterViewModelBase, IParameter, ICachedParameter2, IDisposable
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

        public PValue OriginalValue { get; private set; }

        /// <summary>Deferred mode: true while a write is held; otherwise the wrapped parameter's flag.</summary>
        bool IParameter.ModifiedByUser
        {
            get => Mode == ParameterCacheMode.Deferred ? _hasCachedValue : _baseParameter.ModifiedByUser;
            set => _baseParameter.ModifiedByUser = value;
        }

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
            var shown = Value;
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
            // Only a change is announced: 034's feedback service writes the motor control feedback back on every read,
            // and re-reads it when told of a change.
            if (!shown.StrictEquals(Value))
                RaisePropertyChanged(nameof(Value));
            return status;
        }

        /// <summary>
        /// Value mode: takes a new snapshot of the device value. Deferred mode: drops the writes
        /// not yet committed, so the device value shows again.
        /// </summary>
        public void Refresh()
        {
            var shown = Value;
            OriginalValue = _baseParameter.Value;
            if (Mode == ParameterCacheMode.Value)
            {
                _cachedValue = _baseParameter.Value;
                _hasCachedValue = true;
            }
            else
            {
                _hasCachedValue = false;
            }
            // As in SetValue, only a change is announced.
            if (!shown.StrictEquals(Value))
                RaisePropertyChanged(nameof(Value));
        }

        public ValueStatus Commit() => Commit(false);

        /// <summary>
        /// Writes a held (deferred) value to the device, with force the shown value even when none is held; once
        /// written the cache is taken again.
        /// </summary>
        public ValueStatus Commit(bool force)
        {
            var status = ValueStatus.Ok;
            if (Mode == ParameterCacheMode.Deferred && (_hasCachedValue || force))
                status = _baseParameter.SetValue(Value);
            if (PValue.IsValueStatusOk(status))
                Refresh();
            return status;
        }

        /// <summary>Drops the held write, so the device value shows again.</summary>
        public void Undo() => Refresh();

        /// <summary>
        /// Reads the device value into the cache (a held write is dropped); <see cref="OriginalValue"/> is kept, so
        /// it still holds the value from before, e.g. before an autotune.
        /// </summary>
        public void Update()
        {
            _baseParameter.GetValue();
            _cachedValue = _baseParameter.Value;
            _hasCachedValue = Mode == ParameterCacheMode.Value;
            RaisePropertyChanged(nameof(Value));
        }

        /// <summary>Stops following the wrapped parameter (a deferred copy listens to its value changes).</summary>
        public void Dispose()
        {
            if (Mode == ParameterCacheMode.Deferred)
                _baseParameter.PropertyChanged -= OnBaseParameterPropertyChanged;
        }

        private void OnBaseParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Value) && !_hasCachedValue)
                RaisePropertyChanged(nameof(Value));
        }
    }
}
