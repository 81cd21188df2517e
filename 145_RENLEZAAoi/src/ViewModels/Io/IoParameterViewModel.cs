/*
 * Wraps one I/O parameter model for binding. The label, the item list and the selected item read
 * through to the model, and the model's SelectedItemChanged event is raised again as a change of
 * SelectedItem. It is built only through the nested Builder, which also supplies an optional help
 * prefix.
 */
using System.Collections.ObjectModel;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Models.Io;
using UnitsNet.Units;

namespace RENLEZA.Aoi.ViewModels.Io
{
    public sealed class IoParameterViewModel : BindableBase, IIoParameterViewModel, IContextHelpViewer
    {
        private readonly IIoParameterModel _ioParameterModel;
        private readonly string _contextHelpPrefix;

        private IoParameterViewModel(Builder builder)
        {
            _ioParameterModel = builder.IoParameterModel;
            _contextHelpPrefix = builder.ContextHelp?.ContextHelpPrefix;

            _ioParameterModel.SelectedItemChanged += (sender, args) =>
            {
                RaisePropertyChanged(nameof(SelectedItem));
            };
        }

        public string Label => _ioParameterModel.Label;

        /// <summary>
        /// Returns a new read-only wrapper on every read, laid over the model's observable
        /// collection, so changes in the model still show through.
        /// </summary>
        public ReadOnlyObservableCollection<IoParameter> IoParameters => new ReadOnlyObservableCollection<IoParameter> (_ioParameterModel.IoParameters);

        public IoParameter SelectedItem
        {
            get { return _ioParameterModel.SelectedItem; }
            set { _ioParameterModel.SelectedItem = value;} 
        }

        /// <summary>
        /// The id is "Pr-" plus the target parameter's name, preceded by the help prefix and an
        /// underscore when a prefix is set, e.g. prefix "Io" and name "Abc" give "Io_Pr-Abc".
        /// </summary>
        public string HelpId => string.IsNullOrEmpty(_contextHelpPrefix) ? "Pr-" + _ioParameterModel.TargetParameter.Name : _contextHelpPrefix + "_" + "Pr-" + _ioParameterModel.TargetParameter.Name;

        #region Builder

        public class Builder
        {
            public IIoParameterModel IoParameterModel { get; set; }
            public IContextHelpModel ContextHelp { get; set; }

            public IIoParameterViewModel Build()
            {
                return new IoParameterViewModel(this);
            }
        }

        #endregion
    }
}
