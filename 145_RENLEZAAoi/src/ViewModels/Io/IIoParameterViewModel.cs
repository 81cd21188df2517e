/*
 * A labelled, change-notifying pick list of I/O parameters with a settable selected item, also
 * usable as a context help viewer.
 */
namespace RENLEZA.Aoi.ViewModels.Io
{
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using Aoi.ContextHelp;
	using RENLEZA.Aoi.DataModel;

	public interface IIoParameterViewModel : INotifyPropertyChanged, IContextHelpViewer
	{
		string Label { get; }
		ReadOnlyObservableCollection<IoParameter> IoParameters { get; }
		IoParameter SelectedItem { get; set; }
	}
}
