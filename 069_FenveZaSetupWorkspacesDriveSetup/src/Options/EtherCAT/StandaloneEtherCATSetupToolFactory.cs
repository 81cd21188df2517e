/*
 * Offers the standalone EtherCAT setup tool only for devices whose classifier is in either of the
 * two drive product sets checked below, and creates its standalone tool info.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    internal class StandaloneEtherCATSetupToolFactory : EtherCATSetupToolFactory, IStandaloneToolFactory
    {
        #region IStandaloneToolFactory Members

        /// <summary>
        /// Replaces the base EtherCAT check rather than adding to it; any other classifier returns
        /// false.
        /// </summary>
        public override bool IsToolSupported(FenveZa.Devices.IDevice device)
        {
            if (FenveZa.Devices.Products.IsOneOf(device.Classifier, FenveZa.Devices.Products.AFDrives))
                return true;
            else if (FenveZa.Devices.Products.IsOneOf(device.Classifier, FenveZa.Devices.Products.DigitaxHDDrives))
                return true;

            return false;
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, FenveZa.Devices.IDevice option)
        {
            return new StandaloneEtherCATSetupToolInfo(device, option);
        }

        #endregion
    }
}
