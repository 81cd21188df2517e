using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.Io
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
        private IIoParameter _selectedItem;

        public IoParameterModel(IParameterModel targetParameter, IEnumerable<IIoParameter> ioParameters, IIoParameterHelper ioParameterHelper, IParameterHelper parameterHelper)
        {
            _ioParameterHelper = ioParameterHelper;
            TargetParameter = targetParameter;
            IoParameters = new ObservableCollection<IIoParameter>(ioParameters);
            // The I/O already pointing at the target starts selected; otherwise "not used".
            _selectedItem = IoParameters.FirstOrDefault(x => x.Parameter != null && parameterHelper.PointerParameterValueEqual(x.Parameter, targetParameter))
                            ?? IoParameters.FirstOrDefault(x => Equals(x, ioParameterHelper.NotUsedParameter));
        }

        public event EventHandler<IoSelectedItemChangedEventArgs> SelectedItemChanged;

        public ObservableCollection<IIoParameter> IoParameters { get; }

        public IIoParameter SelectedItem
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

        public IParameterModel TargetParameter { get; }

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
