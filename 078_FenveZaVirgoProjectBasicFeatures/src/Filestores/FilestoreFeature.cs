using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Virgo.Project.BasicFeatures.Filestores
{
    /// <summary>
    /// Feature giving each drive its file stores (see <see cref="DriveFilestores"/>).
    /// </summary>
    [ExportDeviceFeature]
    public class FilestoreFeature : IDeviceFeature
    {
        public FilestoreFeature()
        {
            Guid = Guid.NewGuid();
        }

        public void OnDeviceCreation(IDevice device)
        {
            DriveFilestores.AddTo(device);
        }

        public void OnDeviceLoading(IDevice device)
        {
            // Loading a saved drive attaches the same stores as creating a new one.
            OnDeviceCreation(device);
        }

        #region IDeviceFeature Members

        public CommandCollection FeatureCommands
        {
            get { return null; }
        }

        public Guid Guid { get; private set; }

        public string Name
        {
            get { return "Feature.Filestore"; }
        }

        public void Initialise()
        {
            // nothing to do
        }

        #endregion
    }
}
