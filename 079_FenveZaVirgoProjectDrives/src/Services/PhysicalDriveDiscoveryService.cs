/*
 * Adapts an imported device-discovery service into a physical-drive discovery service. Once
 * imports are satisfied, it subscribes to the inner service's completion event and loads the
 * current results. On each later completion it rewraps every inner drive as a
 * DiscoveredPhysicalDrive, replacing the list, then raises its own completion event, which the
 * drive source manager uses to rebuild its sources. Running and stopping state are read from the
 * inner service, and cancellation is passed to it.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Services.Discovery;
using FenveZa.Virgo.Project.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Services;

namespace FenveZa.Virgo.Project.Drives.Services
{
    [Export("Services.Discovery.PhysicalDriveDiscoveryService", typeof(IDiscoveryService))]
    public class PhysicalDriveDiscoveryService : DriveDiscoveryService<IDiscoveredPhysicalDrive>,
        IPartImportsSatisfiedNotification
    {
        #region "Constructors"

        public PhysicalDriveDiscoveryService()
        {
        }

        #endregion

        #region "Fields"

        [Import]
        private IDeviceDiscovery _innerDiscoveryService;

        #endregion

        #region "Properties"

        /// <summary>
        /// Only the getter is overridden, so the value read always comes from the inner service.
        /// </summary>
        public override bool IsDiscoveryRunning
        {
            get
            {
                return _innerDiscoveryService.IsDiscoveryRunning;
            }
        }

        public override bool IsDiscoveryStopping
        {
            get
            {
                return _innerDiscoveryService.IsDiscoveryStopping;
            }
        }

        #endregion

        #region "Methods"

        public override void StartDiscovery()
        {
            if (!CanStartDiscovery())
            {
                return;
            }

            RaiseDiscoveryStarted();
        }

        public override void CancelDiscovery()
        {
            _innerDiscoveryService.CancelDiscovery();
        }

        #endregion
        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied()
        {
            _innerDiscoveryService.DiscoveryCompleted += OnInnerDiscoveryService_DiscoveryCompleted;
            UpdateDiscoveredItems();
        }

        #endregion

        #region "Event Handlers"

        private void OnInnerDiscoveryService_DiscoveryCompleted(object sender, EventArgs e)
        {
            // The list is refreshed before the event is raised so that handlers reading
            // DiscoveredItems see the new results.
            UpdateDiscoveredItems();
            RaiseDiscoveryCompleted();
        }

        #endregion
        private void UpdateDiscoveredItems()
        {
            // Clearing first means any drive missing from the inner service's latest results is
            // dropped from this list.
            DiscoveredDrives.Clear();
            foreach (IDiscoveredAndMonitoredDrive drive in _innerDiscoveryService.DiscoveredDrives)
            {
                var newDrive = new DiscoveredPhysicalDrive(drive);
                DiscoveredDrives.Add(newDrive);
            }
        }
    }
}
