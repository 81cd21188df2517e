/*
 * Models one I/O choice: a label, the available IoParameter options, the selected one and the
 * target parameter. It raises SelectedItemChanged and takes changes made elsewhere through a
 * matching handler.
 */
using System;
using System.Collections.ObjectModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Events;

namespace RENLEZA.Aoi.Models.Io
{
    public interface IIoParameterModel : IContextHelpModel
    {
        string Label { get; }
        ObservableCollection<IoParameter> IoParameters { get; }

        IoParameter SelectedItem { get; set; }
        IParameter TargetParameter { get; }

        void ResetSelectedItem();

        event EventHandler<IoSelectedItemChangedEventArgs> SelectedItemChanged;

        /// <summary>
        /// Matches EventHandler&lt;IoSelectedItemChangedEventArgs&gt;, so it can be attached to
        /// another model's SelectedItemChanged.
        /// </summary>
        void OnRemoteSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs eventArgs);
    }
}
