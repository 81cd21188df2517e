/*
 * Opens a connection to one comms address away from the calling thread and reports the result on
 * the WPF UI thread. EstablishConnection starts a task that asks the imported connection manager
 * for a connection in the Identified state. GetConnection then posts ConnectionEstablished through
 * the application dispatcher, so handlers can change view-model state directly. The event is the
 * only way the result comes back, so subscribe before calling EstablishConnection.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using Connection;
    using Core;

    internal class ConnectionService
    {
        private readonly CommsAddress _address;

        [Import(typeof(IConnectionManager))]
        private IConnectionManager _connectionManager;

        public event EventHandler<ConnectionEventArgs> ConnectionEstablished;

        public ConnectionService(CommsAddress address)
        {
            _address = address;
            // This fills _connectionManager; until it runs, the import is null.
            IoC.SatisfyImports(this);
        }

        public void EstablishConnection()
        {
            // Get the current culture
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

            // The UI culture is read on the caller's thread and copied into the task, so work done
            // during the connection call uses the caller's culture. The thread name is set only
            // when it is still null, because a thread's name can be set once.
            Task task = new Task(() =>
            {
                // Set the culture to the thread that will attempt a new connection
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "ConnectionServiceThread";
                Thread.CurrentThread.CurrentUICulture = culture;

                GetConnection();
            });

            task.Start();
        }

        private void GetConnection()
        {
            // The connection is requested in the Identified initial state, so the callback can
            // inspect IdentificationStatus.
            IConnection connection = _connectionManager.GetConnection(new ConnectionSettings(_address),
                InitialConnectionState.Identified);

            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                 () => ConnectionEstablished?.Invoke(this, new ConnectionEventArgs(connection)));
        }
    }
}
