/*
 * Watches parameters on one device through a data loop user and passes each reading on as an
 * event. The constructor subscribes to the loop user's updates. AddMonitor starts the loop on
 * first use, then registers a menu and parameter pair at the device's address. Each update goes
 * out through DeviceUpdated, with the read's success flag as the connection state, until Dispose
 * unsubscribes and stops the loop.
 */
using System;
using System.Threading;
using FenveZa.CommsServer;
using CommsAddress = FenveZa.Connection.CommsAddress;


namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    internal class DeviceValueMonitor : IDisposable
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        public delegate void DeviceUpdatedDelegate(ParameterIDAndValueAndDPs parameterChanged,DeviceStatusUpdateEventArg e);

        public CommsAddress CommsAddress { get; set; }

        private DataLoopUser _loopUser;
        /// <summary>
        /// Set once Go succeeds, so later AddMonitor calls skip starting the loop again.
        /// </summary>
        private bool _active;
        private Protocol _protocol;

        public event DeviceUpdatedDelegate DeviceUpdated;

        public DeviceValueMonitor(CommsAddress address, Protocol protocol)
        {
            CommsAddress = address;
            _loopUser = new DataLoopUser();
            _loopUser.ParameterUpdated += LoopUserParameterUpdated;
            _active = false;
            _protocol = protocol;
        }

        void LoopUserParameterUpdated(DataLoopUser user, bool parameterOk, ParameterIDAndValueAndDPs parameter)
        {
            Log.Debug("Monitor value update. OK={0}", parameterOk);

            // Copying the handler first means a subscriber that leaves between the null check and
            // the call cannot cause a null invocation.
            var handler = DeviceUpdated;
            if (handler != null)
            {
                handler(parameter, new DeviceStatusUpdateEventArg(parameterOk));
            }

        }


        public void AddMonitor(Int32 menuNumber, Int32 parameterNumber)
        {
            T_STATUS status = T_STATUS.STATUS_DATALOOP_USER_ERROR;

            int count = 0;

            // Allows up to 10 failed starts, 50 ms apart, so about half a second at most before
            // giving up.
            while (_active == false && count < 10)
            {
                Log.Debug("Adding monitor for node {0} - parameter {1}.{2}", CommsAddress, menuNumber, parameterNumber);

                status = _loopUser.Go(_protocol);
                if (status != T_STATUS.STATUS_OK)
                {
                    count++;
                    Thread.Sleep(50);
                }
                else
                {
                    _active = true;
                }
            }

            // If every try failed, the parameter is not added and the caller is not told.
            if (_active)
            {
                var parameter = new ParameterID(menuNumber, parameterNumber);

                _loopUser.AddParameter(CommsAddress, parameter);

            }
        }



        public void Dispose()
        {
            Log.Debug("Disposing of monitor for node {0}", CommsAddress);

            // Unsubscribing first means no update that arrives during Stop is passed on.
            _loopUser.ParameterUpdated -= LoopUserParameterUpdated;
            _loopUser.Stop();
            _loopUser.Dispose();
            _loopUser = null;
        }
    }
}
