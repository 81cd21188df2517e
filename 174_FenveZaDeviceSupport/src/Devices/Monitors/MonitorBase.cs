using FenveZa.Common.DataObjects;
using FenveZa.Common.Monitors;
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.DeviceSupport.Devices.Monitors
{
    /// <summary>
    /// Base Monitor class.
    /// </summary>
    public abstract class MonitorBase : DataObject, IMonitor
    {
        #region Fields

        /// <summary>
        /// Shared by every monitor instance.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private MonitorStatus _monitorStatus;
        #endregion

        #region Data Properties

        /// <summary>
        /// Gets the offical name of the monitor.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the status of the monitor.
        /// </summary>
        public MonitorStatus MonitorStatus
        {
            get
            {
                return _monitorStatus;
            }

            // Raises the change only on a real change, so repeated sets of the same status are
            // silent.
            protected set
            {
                if (_monitorStatus != value)
                {
                    _monitorStatus = value;
                    OnPropertyChanged("MonitorStatus");
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether the specified object child can be a child of this object.
        /// Parent objects are required to implement this abstract method such that it returns
        /// false for all children that are not allowed. Child objects are not required to implement this method because
        /// the implementation of OnAcceptsParent controls whether a parent can be accepted.
        /// </summary>
        /// <param name="child">The object to test.</param>
        /// <returns>
        /// true if <see cref="IDataObject" /> child can be added to the Children collection; otherwise false.
        /// </returns>
        protected override bool OnAcceptsChild(IDataObject child)
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the specified object can be set as the parent of this object.
        /// Parent objects are not required to implement this method because
        /// the implementation of OnAcceptsChild controls whether a child can be accepted.
        /// Child objects are required to implement this abstract method such that it returns
        /// false for all parents that are not allowed.
        /// </summary>
        /// <param name="parent">The object to test.</param>
        /// <returns>
        /// true if <see cref="IDataObject" /> parent can be set as the Parent membr; otherwise false.
        /// </returns>
        protected sealed override bool OnAcceptsParent(IDataObject parent)
        {
            // Monitors may only be placed under a MonitorCollection.
            return parent is MonitorCollection;
        }

        /// <summary>
        /// Called before refreshing.
        /// </summary>
        protected virtual void OnRefreshing()
        {
        }

        /// <summary>
        /// Updates the monitor.
        /// </summary>
        public void Refresh()
        {
            // Derived classes are expected to set a final status in OnRefreshing; any status left
            // at Refreshing ends as Invalid.
            MonitorStatus = MonitorStatus.Refreshing;
            try
            {
                OnRefreshing();
            }
            catch (Exception ex)
            {
                // Exceptions from OnRefreshing are logged and swallowed, so Refresh never throws
                // for them.
                Log.Error(ex, "Failed to Refresh");

                MonitorStatus = MonitorStatus.Invalid;
            }

            if (MonitorStatus == MonitorStatus.Refreshing)
            {
                MonitorStatus = MonitorStatus.Invalid;
            }
        }
    }
}
