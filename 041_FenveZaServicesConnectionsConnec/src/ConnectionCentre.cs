/*
 * Keeps every live connection grouped by comms address, plus one shared ConnectionMonitor per
 * monitored address, and keeps the two in step. Connections enter through Add or New, which
 * subscribe to their StatusChanged event and may create a monitor. Status events from the
 * connections then start, stop or nudge that monitor. Status changes from a monitor are pushed
 * back onto every connection under its primary address through ConnectionBase.SetConnectionStatus.
 * Remove drops a connection and, when the last one for an address goes, disposes that address's
 * monitor.
 */
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Services.Connections.ConnectionManager
{
    internal class ConnectionCentre
    {
        #region Fields

        private readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lookup depends on CommsAddress equality and hashing. Each list keeps insertion order, so
        /// index 0 is the oldest remaining connection for that address.
        /// </summary>
        private readonly Dictionary<CommsAddress, List<IConnection>> _connectionCache;
        /// <summary>
        /// Holds at most one monitor per address key. Entries are created only by GetMonitor with
        /// create set, and removed only when Remove empties the address's connection list.
        /// </summary>
        private readonly Dictionary<CommsAddress, ConnectionMonitor> _connectionMonitors;

        /// <summary>
        /// Handed to each proxy built by New so the proxy can reach its manager.
        /// </summary>
        private IConnectionManager _connectionManager;

        #endregion

        #region Properties

        private Dictionary<CommsAddress, List<IConnection>> ConnectionCache
        {
            get { return _connectionCache; }
        }

        /// <summary>
        /// Holdoff in milliseconds given to each ConnectionMonitor when it is created. Changing it
        /// later does not alter monitors that already exist. It defaults to 1000, set in the
        /// constructor.
        /// </summary>
        internal int MonitorCommsLostHoldoff { get; set; }

        #endregion

        #region Constructors

        public ConnectionCentre(IConnectionManager cm)
        {
            this._connectionCache = new Dictionary<CommsAddress, List<IConnection>>();
            this._connectionMonitors = new Dictionary<CommsAddress, ConnectionMonitor>();
            _connectionManager = cm;

            MonitorCommsLostHoldoff = 1000;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// True only when the key exists and its list is non-empty. Remove deletes entries that
        /// become empty, so an empty list is not normally seen.
        /// </summary>
        internal bool HasCachedConnection(CommsAddress address)
        {
            return ConnectionCache.ContainsKey(address) && ConnectionCache[address].Count > 0;
        }

        /// <summary>
        /// Returns the oldest connection for the exact address, or null when there is none. A slot
        /// address is not widened to its primary address here.
        /// </summary>
        internal IConnection GetCachedConnection(CommsAddress address)
        {
            if (ConnectionCache.ContainsKey(address) && ConnectionCache[address].Count > 0)
            {
                return ConnectionCache[address][0];
            }
            return null;
        }

        /// <summary>
        /// Subscribes before caching so that status changes raised from here on reach
        /// OnConnectionStatusChanged. The connection is appended to its address's list, so the same
        /// instance added twice appears twice.
        /// </summary>
        internal void Add(IConnection connection, bool startMonitor = true)
        {
            ConnectionMonitor monitor = null;
            connection.StatusChanged += OnConnectionStatusChanged;

            // Cache it
            if (ConnectionCache.ContainsKey(connection.Settings.Address))
            {
                ConnectionCache[connection.Settings.Address].Add(connection);
            }
            else
            {
                // First one, create a new list to store it
                ConnectionCache.Add(connection.Settings.Address, new List<IConnection>() { connection });
            }

            if (startMonitor)
            {
                // Monitors are created only for non-slot addresses or slot 0. Connections at
                // higher slots are reached from that monitor through GetConnectionsForAddress with
                // children.
                if (!connection.Settings.Address.IsSlotAddress || connection.Settings.Address.Slot == 0)
                {
                    // Get/create a monitor
                    monitor = GetMonitor(connection.Settings, true);

                    // Start the monitor if the proxy is already active (when cloning an online connection)
                    if (connection.Status == ConnectionStatus.Online)
                    {
                        // A connection that is still offline leaves the monitor idle;
                        // OnConnectionStatusChanged starts it on the Offline-to-Online transition.
                        // Start does nothing if the monitor is already running.
                        monitor.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a proxy from an address alone, with no identifier, and always requests a
        /// monitor.
        /// </summary>
        internal IConnection New(CommsAddress address)
        {
            var proxy = new ConnectionProxy(_connectionManager, address, null);
            Add(proxy, true);
            return proxy;
        }

        /// <summary>
        /// Precondition: the connection's address must be cached, otherwise the indexer throws
        /// KeyNotFoundException. Removing the last connection for an address also disposes and
        /// forgets its monitor, so a later Add for that address creates a fresh one.
        /// </summary>
        internal void Remove(IConnection connection)
        {
            var remAddress = connection.Settings.Address;
            ConnectionCache[remAddress].Remove(connection);
            if (ConnectionCache[remAddress].Count == 0)
            {
                // Stop the drive monitor if running
                if (_connectionMonitors.TryGetValue(remAddress, out var monitor))
                {
                    monitor.Dispose();
                    _connectionMonitors.Remove(remAddress);
                }

                // Delete the entry in the cache
                connection.StatusChanged -= OnConnectionStatusChanged;
                ConnectionCache.Remove(remAddress);
                Log.Info("Removed connection for address {0} from connection cache (0 connections remain)", remAddress);
            }
            else
            {
                Log.Info("Removed connection for address {0} connection from cache ({1} connections remain)", remAddress, ConnectionCache[remAddress].Count);
            }
        }

        internal void StartConnectionsForAddress(CommsAddress address, bool includeChildConnections)
        {
            // An address missing from the cache yields null, which is replaced by an empty list so
            // nothing is started.
            List<IConnection> connections = GetConnectionsForAddress(address, includeChildConnections) ?? new List<IConnection>();
            foreach (IConnection cnx in connections)
            {
                cnx.Go();
            }
        }

        /// <summary>
        /// Calls Stop on the set GetConnectionsForAddress returns; with includeChildConnections on
        /// a primary or slot 0 address, this covers every slot under that primary.
        /// </summary>
        internal void StopConnectionsForAddress(CommsAddress address, bool includeChildConnections)
        {
            List<IConnection> connections = GetConnectionsForAddress(address, includeChildConnections);
            foreach (IConnection cnx in connections)
            {
                cnx.Stop();
            }
        }

        /// <summary>
        /// Works in two modes. With children on a non-slot address or slot 0, it scans every cache
        /// key and collects the lists whose PrimaryAddress string matches, so slot 0 of a node also
        /// returns connections held at that node's other slot addresses. Otherwise it looks up the
        /// exact key. The exact lookup returns the cache's own list, or null when the address is
        /// absent, while the scan always returns a new, possibly empty, list.
        /// </summary>
        internal List<IConnection> GetConnectionsForAddress(CommsAddress address, bool includeChildConnections)
        {
            // Initialise list to return
            List<IConnection> result;

            // If child connections required, the address must be a primary address and not a slot address (or IP SUSI address)
            if (includeChildConnections && (!address.IsSlotAddress || address.Slot == 0))
            {
                // Get list of all addresses in cache with same primary address
                string pri = address.PrimaryAddress;
                result = new List<IConnection>();
                foreach (KeyValuePair<CommsAddress, List<IConnection>> kvp in _connectionCache)
                {
                    if (kvp.Key.PrimaryAddress == pri)
                    {
                        result.AddRange(kvp.Value);
                    }
                }
            }
            else
            {
                _connectionCache.TryGetValue(address, out result);
            }

            return result;
        }

        /// <summary>
        /// Looks up by settings.Address only, and returns null when create is false and no monitor
        /// exists. A new monitor gets the current holdoff and is wired to OnMonitorStatusChanged
        /// before being stored, but it is not started here.
        /// </summary>
        internal ConnectionMonitor GetMonitor(ConnectionSettings settings, bool create)
        {
            ConnectionMonitor monitor;
            if (_connectionMonitors.TryGetValue(settings.Address, out monitor))
            {
                return monitor;
            }
            else
            {
                if (create)
                {
                    monitor = new ConnectionMonitor(settings, this.MonitorCommsLostHoldoff);
                    monitor.ConnectionStatusChanged += OnMonitorStatusChanged;
                    _connectionMonitors.Add(settings.Address, monitor);
                    return monitor;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts IsOnline connections at the exact address only, not at child slot addresses. An
        /// address that is not cached gives 0.
        /// </summary>
        internal int GetNumberOfActiveConnectionsForAddress(CommsAddress address)
        {
            if(!_connectionCache.ContainsKey(address))
            {
                return 0;
            }

            return _connectionCache[address].Count(c => c.IsOnline);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs when a monitor's Status changes; a CommsLoss change arrives only after the holdoff,
        /// through the monitor's timer. The monitor's status is copied onto every connection at its
        /// address and child addresses. Each connection must derive from ConnectionBase, or the
        /// cast throws InvalidCastException.
        /// </summary>
        private void OnMonitorStatusChanged(object sender, EventArgs e)
        {
            ConnectionMonitor monitor = sender as ConnectionMonitor;
            if (monitor != null)
            {
                List<IConnection> connections = GetConnectionsForAddress(monitor.Settings.Address, true);
                foreach (IConnection cnx in connections)
                {
                    ((ConnectionBase)cnx).SetConnectionStatus(monitor.Status);
                }
            }
        }


        /// <summary>
        /// Dispatches on the transition. The branches are tested in order, so Offline-to-Online is
        /// handled first and any other change to Online does nothing.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs args)
        {
            IConnection cnx = sender as IConnection;

            if (cnx == null)
            {
                return;
            }

            Log.Trace("Connection status changed [{2}]: Old={0}, New={1}", args.OldStatus, args.NewStatus, cnx.Settings.Address);

            if (args.OldStatus == ConnectionStatus.Offline &&
                args.NewStatus == ConnectionStatus.Online)
            {
                // Start monitoring if required
                ConnectionMonitor monitor = GetMonitor(cnx.Settings, false);
                // With create false, no monitor is found for a connection added with its monitor
                // suppressed, or for one at a slot above 0.
                if (monitor != null && !monitor.IsMonitoring)
                {
                    Log.Info("Starting connection monitor for address {0} due to connection becoming active", cnx.Settings.Address);
                    monitor.Start();
                }
            }
            else if (args.NewStatus == ConnectionStatus.Offline)
            {
                // Only Online, CommsLoss and Busy connections at the exact address count as
                // active.
                var activeCons = from k in ConnectionCache
                                 where k.Key == cnx.Settings.Address
                                 from o in k.Value
                                 where o.Status == ConnectionStatus.Online || o.Status == ConnectionStatus.CommsLoss ||
                                 o.Status == ConnectionStatus.Busy
                                 select o;

                // No remaining active connections, stop monitoring if there is one
                if (activeCons.FirstOrDefault() == null && _connectionMonitors.ContainsKey(cnx.Settings.Address))
                {
                    Log.Info("Stopping connection monitor for address {0} as no active connections", cnx.Settings.Address);
                    // Stop sets the monitor's status to Offline. If that is a change, it raises
                    // ConnectionStatusChanged and pushes Offline to the connections through
                    // OnMonitorStatusChanged.
                    _connectionMonitors[cnx.Settings.Address].Stop();
                }
            }
            else if (args.NewStatus == ConnectionStatus.Terminated)
            {
                // Terminated, remove all terminated connections for the address
                if (ConnectionCache.ContainsKey(cnx.Settings.Address))
                {
                    // ToList takes a copy because Remove deletes from this same list during the
                    // loop. Every connection at the address already in Terminated is removed, not
                    // only the sender.
                    foreach (IConnection con in ConnectionCache[cnx.Settings.Address].ToList())
                    {
                        if (con.Status == ConnectionStatus.Terminated)
                        {
                            // Destroying the connection, therefore remove it
                            Remove(con);

                            // Generate a warning if we are destroying a different connection to the one that raised the event
                            if (!ReferenceEquals(con, sender))
                            {
                                Log.Warn("Terminating connection other than one that raised status changed event.");
                            }
                        }
                    }
                }
            }
            else if (args.NewStatus == ConnectionStatus.Busy)
            {
                // Gone busy, tell the connections to go busy
                List<IConnection> connections = GetConnectionsForAddress(cnx.Settings.Address, true);
                // Copies the sender's current status onto every connection at its address and
                // child addresses.
                foreach (IConnection con in connections)
                {
                    ((ConnectionBase)con).SetConnectionStatus(cnx.Status);
                }
            }
            else if (args.NewStatus == ConnectionStatus.CommsLoss)
            {
                // Gone into comms loss, need to trigger the comms loss monitor for this address
                ConnectionMonitor monitor = GetMonitor(cnx.Settings, false);
                // A monitor that is not running ignores ReportCommsLoss. A running one marks
                // CommsLoss, defers the notification by the holdoff, and re-adds the monitored
                // parameter to force a prompt check.
                if (monitor != null)
                {
                    monitor.ReportCommsLoss();
                }
            }
        }

        #endregion
    }
}
