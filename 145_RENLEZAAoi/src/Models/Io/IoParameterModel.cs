using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Events;
using FenveZa.Parameters;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Models.Io
{
    /// <summary>
    /// A target parameter and the I/O that can feed it: selecting an I/O points it at the target;
    /// the "not used" choice only clears the old pointer.
    /// </summary>
    public sealed class IoParameterModel : BindableBase, IIoParameterModel
    {
        /// <summary>Two models are the same when they feed the same target parameter (by name).</summary>
        public static IEqualityComparer<IIoParameterModel> TargetParameterComparer { get; } = new TargetParameterEqualityComparer();

        private readonly IIoParameterHelper _ioParameterHelper;
        private IoParameter _selectedItem;

        public IoParameterModel(IParameter targetParameter, IEnumerable<IoParameter> ioParameters, IIoParameterHelper ioParameterHelper, IParameterHelper parameterHelper, string label)
        {
            Label = label;
            _ioParameterHelper = ioParameterHelper;
            TargetParameter = targetParameter;
            IoParameters = new ObservableCollection<IoParameter>(ioParameters);
            // The I/O already pointing at the target starts selected; otherwise "not used".
            _selectedItem = IoParameters.FirstOrDefault(x => x.Parameter != null && parameterHelper.PointerParameterValueEqual(x.Parameter, targetParameter))
                            ?? IoParameters.FirstOrDefault(x => Equals(x, ioParameterHelper.NotUsedParameter));
        }

        public event EventHandler<IoSelectedItemChangedEventArgs> SelectedItemChanged;

        public ObservableCollection<IoParameter> IoParameters { get; }

        public IoParameter SelectedItem
        {
            get => _selectedItem;
            set
            {
                var oldItem = _selectedItem;
                if (!SetProperty(ref _selectedItem, value))
                {
                    return;
                }

                _ioParameterHelper.SetIoParameter(oldItem, value, TargetParameter);
                SelectedItemChanged?.Invoke(this, new IoSelectedItemChangedEventArgs { SelectedItem = value });
            }
        }

        public IParameter TargetParameter { get; }

        public string Label { get; }

        public string ContextHelpId { get; set; }

        public string ContextHelpPrefix { get; set; }

        public void ResetSelectedItem()
        {
            SelectedItem = IoParameters.FirstOrDefault(x => Equals(x, _ioParameterHelper.NotUsedParameter));
        }

        /// <summary>
        /// Another model took the I/O this one had selected, so this one shows "not used" (the pointer
        /// already feeds the other target, so nothing is written).
        /// </summary>
        public void OnRemoteSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs eventArgs)
        {
            if (eventArgs?.SelectedItem == null || Equals(eventArgs.SelectedItem, _ioParameterHelper.NotUsedParameter) || !Equals(eventArgs.SelectedItem, _selectedItem))
            {
                return;
            }

            _selectedItem = IoParameters.FirstOrDefault(x => Equals(x, _ioParameterHelper.NotUsedParameter));
            RaisePropertyChanged(nameof(SelectedItem));
        }

        private sealed class TargetParameterEqualityComparer : IEqualityComparer<IIoParameterModel>
        {
            public bool Equals(IIoParameterModel x, IIoParameterModel y) => string.Equals(x?.TargetParameter?.Name, y?.TargetParameter?.Name);

            public int GetHashCode(IIoParameterModel obj) => obj?.TargetParameter?.Name?.GetHashCode() ?? 0;
        }
    }
}
