/*
 * Models a labelled selector over a read-only observable list of I/O parameters that raises
 * property changes and serves as context help viewer.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Io
{
    public interface IIoParameterViewModel : INotifyPropertyChanged, IContextHelpViewer
    {
        string Label { get; }
        ReadOnlyObservableCollection<IIoParameter> IoParameters { get; }
        IIoParameter SelectedItem { get; set; }
    }
}
