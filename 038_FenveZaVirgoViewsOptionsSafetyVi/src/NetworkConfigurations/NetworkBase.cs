/*
 * Base for safety network configurations. It stores a network type fixed at construction, a list
 * of safety parameters and the fieldbus module in use. Equality compares the network type and the
 * virtual input and output configuration values, which are 0 in this base. Derived classes report
 * changes through two events: an IO configuration change, raised under a wait cursor and logged,
 * and a validation property change. ResetCommsModule resets the fieldbus module and can first
 * suppress comms-loss notifications, then block the calling thread for the same delay.
 */
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    public class NetworkBase : SetupViewModelBase, IEquatable<NetworkBase>, INetworkConfiguration
    {   
        #region Fields

        private readonly NetworkType _networkType;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
        public event EventHandler IoConfigurationChanged;

        public event EventHandler ValidationPropertiesChanged;

        public List<Parameters.ISafetyParameter> Properties { get; private set; }
        public NetworkType NetworkType { get { return _networkType; } }

        /// <summary>
        /// The base returns 0 and ignores assignments. Derived configurations override these so
        /// that Equals can tell them apart.
        /// </summary>
        public virtual int InputConfiguration { get { return 0; } set { } }
        public virtual int OutputConfiguration { get { return 0; } set { } }
        public IOption FieldbusModule { get; set; }

        #region Methods   

        /// <summary>
        /// A null argument gives false. Two instances with the same network type and equal input
        /// and output configurations are equal, whatever their Properties hold.
        /// </summary>
        public bool Equals(NetworkBase other)
        {
            if (other != null)
            {
                if (other.NetworkType == this.NetworkType && this.InputConfiguration == other.InputConfiguration && this.OutputConfiguration == other.OutputConfiguration)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
        #region Constructors
        public NetworkBase(NetworkType networkType)
        {
            this._networkType = networkType;
            this.Properties = new List<Parameters.ISafetyParameter>();
        }

        #endregion
        #region RaiseEvents
        protected void RaiseIoConfigurationChangedEvent()
        {
            using (new NestedWaitCursor())
            {
                // Copies the handler to a local first, so an unsubscribe between the null test and
                // the call cannot cause a null invocation. The log entry is written after all
                // handlers return, still under the wait cursor.
                EventHandler ioConfigurationChanged = this.IoConfigurationChanged;
                if (ioConfigurationChanged != null)
                {
                    ioConfigurationChanged(this, new EventArgs());
                }
                Logger.Info("IO configuration has changed");
            }
        }

        protected void RaiseValidationPropertiesChanged()
        {
            this.ValidationPropertiesChanged?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Util Methods 
        /// <summary>
        /// FieldbusModule must be set. A delay of 0 only resets the module. A positive delay, for
        /// example 2000, first asks the connection manager, when one is registered, to suppress
        /// comms-loss notices for the drive's address for 2000 ms. It then resets the module and,
        /// if the reset returns true, blocks for 2000 ms.
        /// </summary>
        protected void ResetCommsModule(uint resetCommsDelay)
        {
            var commsModule = FieldbusModule;
            if (resetCommsDelay > 0)
            {
                IConnectionManager connectionManager = IoC.TryGetInstance<IConnectionManager>();
                connectionManager?.SuppressCommsLossNotification(commsModule.ParentDrive.ConnectionSettings.Address, (int)resetCommsDelay);
            }
            if (commsModule.Reset())
            {
                if (resetCommsDelay > 0)
                {
                    // A thread cannot finish while joining itself, so this returns only when the
                    // timeout ends and so works as a sleep on the calling thread.
                    Thread.CurrentThread.Join((int)resetCommsDelay);
                }
            }
        }

        #endregion
    }        
}
