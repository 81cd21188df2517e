/*
 * Wraps an IO parameter model for display. The label and choices come from the model, and
 * SelectedItem reads and writes the model directly. The model's SelectedItemChanged event is
 * turned into a SelectedItem change notification, so a selection made elsewhere reaches the
 * bindings.
 */
using System.Collections.ObjectModel;

using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Io
{
    public sealed class IoParameterViewModel : BindableBase, IIoParameterViewModel
    {
        private readonly IIoParameterModel _ioParameterModel;
        private readonly string _contextHelpPrefix;

        private IoParameterViewModel(Builder builder)
        {
            _ioParameterModel = builder.IoParameterModel;
            // Only the prefix is kept from the context help. A null ContextHelp leaves it null,
            // which HelpId treats as no prefix.
            _contextHelpPrefix = builder.ContextHelp?.ContextHelpPrefix;

            _ioParameterModel.SelectedItemChanged += (sender, args) => RaisePropertyChanged(nameof(SelectedItem));
        }

        public string Label => _ioParameterModel.TargetParameter.Caption;

        public ReadOnlyObservableCollection<IIoParameter> IoParameters
        {
            // A new read-only wrapper is made on each read, so each binding gets its own instance
            // over the same model collection, and changes to that collection show through every
            // wrapper.
            get { return new ReadOnlyObservableCollection<IIoParameter>(_ioParameterModel.IoParameters); }
        }

        public IIoParameter SelectedItem
        {
            get => _ioParameterModel.SelectedItem;
            set => _ioParameterModel.SelectedItem = value;
        }

        public string HelpId
        {
            get
            {
                // The help id is "Pr-" plus the target parameter's name, with the prefix and an
                // underscore in front when a prefix exists. For example, prefix "P" and name "N"
                // give "P_Pr-N".
                if (!string.IsNullOrEmpty(_contextHelpPrefix))
                {
                    return $"{_contextHelpPrefix}_Pr-{_ioParameterModel.TargetParameter.Name}";
                }

                return $"Pr-{_ioParameterModel.TargetParameter.Name}";
            }
        }

        public class Builder
        {
            public IIoParameterModel IoParameterModel { get; set; }

            public IContextHelpModel ContextHelp { get; set; }

            public IIoParameterViewModel Build()
            {
                return new IoParameterViewModel(this);
            }
        }
    }
}
