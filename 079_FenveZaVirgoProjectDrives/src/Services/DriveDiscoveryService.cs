/*
 * Base for discovery services that hold one kind of discovered drive. Subclasses fill the
 * protected list and call the raise helpers to signal start and completion. Callers read the items
 * as a snapshot array. Whether a start may go ahead depends on the running flag and on the
 * configured settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Services;

namespace FenveZa.Virgo.Project.Drives.Services
{
    public abstract class DriveDiscoveryService<T> : IDiscoveryService where T : class, IDiscoveredDrive
    {
        #region "Constructors"

        protected DriveDiscoveryService()
        {
            DiscoveredDrives = new List<T>();
        }

        #endregion

        #region "Properties"

        protected List<T> DiscoveredDrives { get; private set; }

        #endregion

        #region "Events"

        public event EventHandler DiscoveryStarted;
        public event EventHandler DiscoveryCompleted;

        #endregion

        #region IDiscoveryService Members

        public virtual bool IsDiscoveryRunning { get; set; }
        public virtual bool IsDiscoveryStopping { get; set; }
        public IDiscoverySettings DiscoverySettings { get; private set; }

        public object[] DiscoveredItems
        {
            get
            {
                // ToArray builds a new array on each call, so callers cannot change the internal
                // list through it, and later refills do not alter an array already taken.
                return DiscoveredDrives.ToArray();
            }
        }

        public void ConfigureDiscovery(IDiscoverySettings discoverySettings)
        {
            DiscoverySettings = discoverySettings;
        }

        public abstract void StartDiscovery();
        public abstract void CancelDiscovery();

        #endregion

        #region "Methods"

        /// <summary>
        /// DiscoverySettings is null until ConfigureDiscovery is called, and reading IsValid on
        /// null throws, so configuration must come before any start.
        /// </summary>
        protected bool CanStartDiscovery()
        {
            if (IsDiscoveryRunning) return false;
            if (!DiscoverySettings.IsValid) return false;
            return true;
        }

        protected void RaiseDiscoveryStarted()
        {
            EventHandler eventHandler = DiscoveryStarted;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        protected void RaiseDiscoveryCompleted()
        {
            EventHandler eventHandler = DiscoveryCompleted;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
