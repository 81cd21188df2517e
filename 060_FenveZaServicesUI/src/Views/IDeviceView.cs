#region Using Directives

using FenveZa.Devices;
using FenveZa.Parameters;
using System.Collections.ObjectModel;

#endregion

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// I will allow a view to specify an observable collection of parameters, which indicates the required parameters for the view.
    /// A view without this requirement or where classing as a device view is impractical should implement the IView interface.
    /// On connect, the ViewHost, ViewManager or WorkspaceManager will indicate the current device on which the view is operating and
    /// the UI framework will reuse the current device connection to update the view parameters.
    /// </summary>
    public interface IDeviceView : IView
    {
        /// <summary>
        /// Get/Set the device to which this view relates
        /// </summary>
        IDevice ViewDevice { get; set; }

        /// <summary>
        /// Get an observable collection of parameters for the view, indicating the parameters required.
        /// </summary>
        ObservableCollection<IParameter> ViewParameters { get; }
    }
}
