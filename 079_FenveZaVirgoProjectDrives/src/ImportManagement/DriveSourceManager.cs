/*
 * Builds and keeps a collection of import sources from a named discovery service's results. Once
 * composition has filled this part's imports, it looks up the service by the name the subclass
 * supplies. It turns each discovered item into a source through the subclass's factory method, and
 * rebuilds the collection each time the service reports discovery completed. Settings are handed
 * straight to the service.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Core;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Project.Drives.ImportSources;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.ImportManagement;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;
using FenveZa.Virgo.ProjectActivity.Drives.Services;

namespace FenveZa.Virgo.Project.Drives.ImportManagement
{
    public abstract class DriveSourceManager<T> : IDriveSourceManager, IPartImportsSatisfiedNotification where T : IDiscoveredDrive
    {
        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied()
        {
            // The service is fetched from the container by name, not imported, so DiscoveryService
            // stays null until this runs and the subclass name must match an exported service.
            DiscoveryService = IoC.GetInstance<IDiscoveryService>(DiscoveryServiceName);
            DriveSources = CreateDriveSources();
            DiscoveryService.DiscoveryCompleted += DiscoveryService_DiscoveryCompleted;
        }

        #endregion

        #region "Methods"

        private IDriveSourceCollection CreateDriveSources()
        {
            var sources = new DriveSourceViewModelCollection();
            // Cast<T> throws if the service holds any item that is not a T; a null from
            // CreateDriveSource means that item is skipped.
            foreach (T discoveredPhysicalDrive in DiscoveryService.DiscoveredItems.Cast<T>())
            {
                IDriveSource source = CreateDriveSource(discoveredPhysicalDrive);
                if (source != null)
                {
                    sources.Add(source);
                }
            }
            return sources;
        }

        private void DiscoveryService_DiscoveryCompleted(object sender, EventArgs e)
        {
            // Assigns a new collection rather than refilling the old one, so code holding the
            // previous instance keeps seeing the old sources.
            DriveSources = CreateDriveSources();
        }

        #endregion

        #region "Properties"

        public IDiscoveryService DiscoveryService { get; private set; }

        public IDriveSourceCollection DriveSources { get; protected set; }

        #endregion

        #region IDriveSourceManager Members

        public void ConfigureDiscovery(IDiscoverySettings discoverySettings)
        {
            DiscoveryService.ConfigureDiscovery(discoverySettings);
        }

        #endregion

        #region "Abstract members"

        protected abstract string DiscoveryServiceName { get; }
        protected abstract IDriveSource CreateDriveSource(T discoveredItem);

        #endregion
    }
}
