/*
 * Hands out connection proxies per comms address as the MEF-exported IConnectionManager, leaving
 * all caching and monitoring to one ConnectionCentre. GetConnection either clones the oldest
 * cached connection for the address or builds a new ConnectionProxy. It then registers that
 * connection with the centre, with or without a monitor. When asked to connect, it makes sure a
 * Bluetooth device is paired before calling Go and then Identify. Connect, disconnect and
 * comms-loss suppression act on an address plus its child slot addresses, and Bluetooth pairing
 * runs on the WPF application dispatcher while blocking the caller.
 */
using System;
using System.Collections.Generic;
using FenveZa.Connection;
using System.ComponentModel.Composition;
using FenveZa.Identification;
using NLog;
using FenveZa.CommsServer;
using System.Threading.Tasks;
using FenveZa.UICommon.WPFCustomControls.BluetoothPairing;
using FenveZa.ActivityShell.UI.Strings;
using QuaneniaSoftware.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using FenveZa.Utils.AddressFormat;

namespace FenveZa.Services.Connections.ConnectionManager
{
    [Export(typeof(IConnectionManager))]
    public class ConnectionManager : IConnectionManager
    {
        #region Events

        /// <summary>
        /// Raised after every PairBluetoothDevice call, successful or not, carrying the final pair
        /// status.
        /// </summary>
        public event EventHandler<BluetoothDevicePairedEventArgs> BluetoothDevicePaired;

        #endregion

        #region Properties and fields

        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One centre per manager instance; it receives this manager so that proxies it creates can
        /// reach it.
        /// </summary>
        private readonly ConnectionCentre _connectionCentre;

        #region Constructors

        public ConnectionManager()
        {
            _connectionCentre = new ConnectionCentre(this);
            DefaultTimeouts = CommunicationsTimeouts.Default;
        }

        #endregion

        public CommunicationsTimeouts DefaultTimeouts
        {
            get; set;
        }

        public int TimeoutExtension
        {
            get; set;
        }

        #endregion

        #region GetConnection

        /// <summary>
        /// Always throws NotSupportedException, because an address alone is not enough to build a
        /// connection.
        /// </summary>
        [Obsolete("Use GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState) override instead")]
        public IConnection GetConnection(CommsAddress address, bool autoConnect, bool autoIdentify)
        {
            throw new NotSupportedException("Connection can no longer be given for a comms address only - full comms settings are required.");
        }

        [Obsolete("Use GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState) override instead")]
        public IConnection GetConnection(ConnectionSettings settings, bool autoConnect, bool autoIdentify)
        {

            InitialConnectionState initialConnectionState;

            // Maps the two flags: both true gives ConnectAndIdentify, autoConnect alone gives
            // Connect, and autoIdentify without autoConnect falls back to DoNothing.
            if (autoConnect && autoIdentify)
            {
                initialConnectionState = InitialConnectionState.ConnectAndIdentify;
            }
            else
            {
                if (autoConnect)
                {
                    initialConnectionState = InitialConnectionState.Connect;
                }
                else
                {
                    initialConnectionState = InitialConnectionState.DoNothing;
                }
            }

            return GetConnection(settings, initialConnectionState, ConnectionOptions.None);
        }

        public IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState)
        {
            return GetConnection(settings, initialConnectionState, ConnectionOptions.None);
        }

        /// <summary>
        /// Only Connect and ConnectAndIdentify start the connection directly. ConnectToSameStateAs
        /// follows a cached connection's IsOnline; with no cached connection it stays false, so the
        /// new proxy is created but not started. Example: for a cached online connection with
        /// ConnectToSameStateAs, connect becomes true and the clone is started.
        /// </summary>
        public IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState, ConnectionOptions connectionOptions)
        {
            bool connect = initialConnectionState == InitialConnectionState.Connect ||
                            initialConnectionState == InitialConnectionState.ConnectAndIdentify;
            var cached = _connectionCentre.GetCachedConnection(settings.Address);
            // ExistingOnly returns the cached connection itself, or null, without cloning or
            // registering anything.
            if (initialConnectionState == InitialConnectionState.ExistingOnly)
            {
                return cached;
            }

            // A clone, not the cached instance, is handed out so that each caller gets its own
            // connection. The cast requires the cached connection to derive from ConnectionBase.
            if (cached != null)
            {
                _log.Info("Getting additional connection for address {0}. InitialConnectionState={1}, Options={2}", settings.Address, initialConnectionState, connectionOptions);
                if(initialConnectionState == InitialConnectionState.ConnectToSameStateAs)
                {
                    connect = cached.IsOnline;
                }

                // There's already a proxy, which may have been started up (e.g. by user action)
                // so we want to clone it for a new user
                cached = ((ConnectionBase)cached).Clone();
            }
            else
            {
                _log.Info("Getting new connection for address {0}. InitialConnectionState={1}, Options={2}",
                    settings.Address, initialConnectionState, connectionOptions);

                // No cached connection so must create a new one
                cached = new ConnectionProxy(this, settings, null);
            }

            // The clone or new proxy is cached before connecting so its status events reach the
            // centre. The SuppressMonitor bit decides whether a monitor is created or started for
            // it.
            _connectionCentre.Add(cached, (connectionOptions & ConnectionOptions.SuppressMonitor) == 0);

            if (connect)
            {
                // For an unpaired Bluetooth address, pairing is tried first. If it fails, the
                // connection is returned unstarted but still cached, and the Identify step is
                // skipped.
                if(cached.Settings.Address.IsBluetoothAddress && !BluetoothLEUtilities.IsPaired(cached.Settings.Address.PrimaryAddressAsLong) && !PairBluetoothDevice(cached.Settings.Address.PrimaryAddressAsLong))
                {
                    return cached;
                }
                cached.Go();
            }


            // Identify runs only if the connection is Online right after Go; a connection still
            // coming online is not identified here.
            if (initialConnectionState == InitialConnectionState.ConnectAndIdentify && cached.Status == ConnectionStatus.Online)
            {
                cached.Identify(null);
            }

            return cached;
        }


        /// <summary>
        /// Follows the same flow as the three-argument overload, except that a new proxy takes the
        /// supplied identifier. There is also no ExistingOnly early return, so that state creates
        /// or clones a connection without starting it.
        /// </summary>
        public IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState, ConnectionOptions connectionOptions, ICommsNodeIdentification identifier)
        {
            bool connect = initialConnectionState == InitialConnectionState.Connect ||
                            initialConnectionState == InitialConnectionState.ConnectAndIdentify;

            var cached = _connectionCentre.GetCachedConnection(settings.Address);
            // A clone of a cached connection is made without the identifier argument.
            if (cached != null)
            {
                _log.Info("Getting additional connection for address {0}. InitialConnectionState={1}, Options={2}",
                    settings.Address, initialConnectionState, connectionOptions);

                if (initialConnectionState == InitialConnectionState.ConnectToSameStateAs)
                {
                    connect = cached.IsOnline;
                }

                // There's already a proxy, which may have been started up (e.g. by user action)
                // so we want to clone it for a new user
                cached = ((ConnectionBase)cached).Clone();
            }
            else
            {
                _log.Info("Getting new connection for address {0}. InitialConnectionState={1}, Options={2}",
                    settings.Address, initialConnectionState, connectionOptions);

                // No cached connection so must create a new one, with the supplied identifier
                cached = new ConnectionProxy(this, settings, identifier);
            }

            _connectionCentre.Add(cached, (connectionOptions & ConnectionOptions.SuppressMonitor) == 0);

            if (connect)
            {
                if (cached.Settings.Address.IsBluetoothAddress && !BluetoothLEUtilities.IsPaired(cached.Settings.Address.PrimaryAddressAsLong) && !PairBluetoothDevice(cached.Settings.Address.PrimaryAddressAsLong))
                {
                    return cached;
                }
                cached.Go();
            }

            if (initialConnectionState == InitialConnectionState.ConnectAndIdentify && cached.Status == ConnectionStatus.Online)
            {
                cached.Identify(null);
            }

            return cached;
        }

        #endregion

        #region IConnectionManager Members

        /// <summary>
        /// Forwards to the centre, so a new value applies only to monitors created afterwards.
        /// </summary>
        public int MonitorCommsLostHoldoff
        {
            get
            {
                return _connectionCentre.MonitorCommsLostHoldoff;
            }
            set
            {
                _connectionCentre.MonitorCommsLostHoldoff = value;
            }
        }

        /// <summary>
        /// Stops every connection at the address; for a non-slot or slot 0 address, this also
        /// covers all addresses sharing its primary address.
        /// </summary>
        public void DisconnectAllConnections(CommsAddress address)
        {
            _log.Info("Disconnect all connections for address {0}", address);
            _connectionCentre.StopConnectionsForAddress(address, true);
        }


        /// <summary>
        /// Starts the same set DisconnectAllConnections would stop; an address that is not cached
        /// starts nothing.
        /// </summary>
        public void ConnectAllConnections(CommsAddress address)
        {
            _log.Info("Connect all connections for address {0}", address);
            _connectionCentre.StartConnectionsForAddress(address, true);
        }

        #endregion

        public event EventHandler<ConnectionEventArgs> ConnectionAdded;

        public event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        #region IConnectionManager Members


        /// <summary>
        /// Counts online connections at this exact address only.
        /// </summary>
        public int GetNumberOfActiveConnections(CommsAddress address)
        {
           return _connectionCentre.GetNumberOfActiveConnectionsForAddress(address);
        }

        /// <summary>
        /// Passes the duration to each connection at the address and its children. An exact lookup
        /// of an address that is not cached returns null, which skips the loop.
        /// </summary>
        public void SuppressCommsLossNotification(CommsAddress address, int duration)
        {
            List<IConnection> connections = _connectionCentre.GetConnectionsForAddress(address, true);
            if (connections != null)
            {
                foreach (var cnx in connections)
                {
                    ((ConnectionBase)cnx).SuppressCommsLossNotification(duration);
                }
            }
        }

        #endregion

        #region IConnectionManager Members

        public event EventHandler<UpdatedConnectionEventArgs> ConnectionsChangedEvents;

        #endregion

        #region IConnectionManager Members


        public void UpdateConnectionSettings(CommsAddress oldAddress, CommsAddress newAddress)
        {
        }

        #endregion

        #region IConnectionManager Members

        /// <summary>
        /// Blocks the caller until pairing finishes. Returns true only for success or already
        /// paired; a missing dongle ends the retry loop but returns false.
        /// </summary>
        public bool PairBluetoothDevice(ulong blAddress)
        {
            // Shared with the async lambda, which writes the final status that is read after the
            // wait.
            T_PAIR_STATUS pairResult = T_PAIR_STATUS.T_PAIR_NOT_AUTHORIZED;
            var dispatcher = Application.Current.Dispatcher;
            // Invoke runs the async lambda on the dispatcher thread and returns its Task once the
            // lambda first awaits, so the awaits resume on that thread.
            var pairingTask = dispatcher.Invoke(new Func<Task>(async () =>
                {
                    // The PIN handler stays attached across retries so that each pairing attempt
                    // can ask the user for a PIN.
                    BluetoothLEUtilities.EnterPairingPin += EnterPinDelegate;
                    do
                    {
                        pairResult = await BluetoothLEUtilities.Pair(blAddress);
                        // Success, already paired and no dongle all end the loop. Any other result
                        // is logged and the user is asked whether to retry; answering No ends the
                        // loop with that failing status.
                        if (pairResult == T_PAIR_STATUS.T_PAIR_SUCCESS || pairResult == T_PAIR_STATUS.T_PAIR_ALREADY_PAIRED || pairResult == T_PAIR_STATUS.T_DONGLE_NOTFOUND)
                        {
                            break;
                        }
                        _log.Error($"Pairing request failed with reason: {pairResult}");
                    } while (ThemedMessageBox.Show($"{SR.BluetoothFailedPairingRequest}\nRetry pairing?", "Pairing Failed", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes);

                    BluetoothLEUtilities.EnterPairingPin -= EnterPinDelegate;
                    // wait for stabilize after pairing
                    if (pairResult == T_PAIR_STATUS.T_PAIR_SUCCESS)
                    {
                        // Only a fresh pairing waits 2000 ms to let the device settle before the
                        // caller connects.
                        await Task.Delay(2000);
                    }

                    return;
                }
                ));
            // On the UI thread, a plain Wait would block the dispatcher that the awaited
            // continuations need. Instead, a nested DispatcherFrame is pumped until the task
            // completes, and a thread-pool continuation ends the frame.
            if (dispatcher.CheckAccess())
            {
                // On the UI thread, pump messages so the awaited continuations can run.
                var frame = new DispatcherFrame();
                pairingTask.ContinueWith(t => frame.Continue = false, TaskScheduler.Default);
                Dispatcher.PushFrame(frame);
            }
            // After the frame exits, or on any other thread, this blocks until the task is done
            // and rethrows any failure wrapped in AggregateException.
            pairingTask.Wait();
            OnBluetoothPairingCompleted(new BluetoothDevicePairedEventArgs(blAddress, pairResult));

            return pairResult == T_PAIR_STATUS.T_PAIR_SUCCESS || pairResult == T_PAIR_STATUS.T_PAIR_ALREADY_PAIRED;
        }

        /// <summary>
        /// Shows a modal pairing dialog owned by the main window. Returns the entered PIN, or an
        /// empty string if the dialog is cancelled or the PIN is blank. An address of 0 opens the
        /// dialog without a formatted device address.
        /// </summary>
        private string EnterPinDelegate(object sender, PinRequestEventArgs args)
        {
            var pin = string.Empty;
            var dialog = args.Address > 0 ? new BluetoothPairingDialog(args.Address.ULongToMacAddress(), false) : new BluetoothPairingDialog(false);

            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var result = dialog.ShowDialog();
            if (result == true && !string.IsNullOrWhiteSpace(dialog.Pin))
            {
                pin = dialog.Pin;
            }
            return pin;
        }

        private void OnBluetoothPairingCompleted(BluetoothDevicePairedEventArgs args)
        {
            // With no subscribers, the null-conditional call does nothing.
            BluetoothDevicePaired?.Invoke(this, args);
        }
        #endregion

    }
}
