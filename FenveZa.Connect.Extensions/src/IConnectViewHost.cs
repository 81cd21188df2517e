using System.Collections.ObjectModel;
using FenveZa.Data;
using FenveZa.Parameters;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// An extension view as the host drives it: the device it shows and its lifecycle.
    /// </summary>
    public interface IConnectViewHost
    {
        IConnectDevice Device { get; set; }

        IConnectViewDescriptor ViewDescriptor { get; }

        /// <summary>
        /// The parameters the view works on.
        /// </summary>
        ObservableCollection<IParameter> Parameters { get; }

        void OnViewInitialised();

        void OnViewActivated();

        void OnViewDeactivated();

        /// <summary>
        /// False keeps the view open.
        /// </summary>
        bool OnViewClosing(ViewClosingReason reason);

        void OnViewClosed();
    }

    /// <summary>
    /// A view that caches its changes and commits them when the host asks.
    /// </summary>
    public interface IConnectViewHost2 : IConnectViewHost
    {
        bool Modified { get; }

        /// <summary>
        /// False stops the commit.
        /// </summary>
        bool OnDataCommitting();

        void OnDataCommitted(CommitDataResult result);
    }

    /// <summary>
    /// A view with cached and monitored parameter sets, its command manager and view opening.
    /// </summary>
    public interface IConnectViewHost3 : IConnectViewHost2
    {
        bool IsOnline { get; }

        ParameterList CachedParameters { get; }

        IDeviceParameterAccessor MonitoredParameters { get; }

        IConnectCommandManager CommandManager { get; }

        void OpenView(string viewIdentifier);
    }

    /// <summary>
    /// A view that shows extra content in the host's side panel while active.
    /// </summary>
    public interface IConnectViewPanelProvider
    {
        object PanelContent { get; }
    }
}
