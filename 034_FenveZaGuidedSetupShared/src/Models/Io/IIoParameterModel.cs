/*
 * I/O selection model holding an observable collection of candidate I/O parameters, the selected
 * one and its target parameter model. It also serves as context help.
 */
using System;
using System.Collections.ObjectModel;

using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.Io
{
    public interface IIoParameterModel : IContextHelpModel
    {
        event EventHandler<IoSelectedItemChangedEventArgs> SelectedItemChanged;

        ObservableCollection<IIoParameter> IoParameters { get; }

        IIoParameter SelectedItem { get; set; }

        IParameterModel TargetParameter { get; }

        void ResetSelectedItem();

        /// <summary>
        /// Matches the handler shape of SelectedItemChanged, so it can subscribe to another model's
        /// event.
        /// </summary>
        void OnRemoteSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs eventArgs);
    }
}
