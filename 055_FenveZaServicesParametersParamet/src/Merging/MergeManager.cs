/*
 * Exposes the MEF-exported device merge service by forwarding each call to the static merge
 * routines of FenveZa.Parameters.ParameterManager, in every case passing source first and target
 * second, the reverse of this class's own parameter order. Merges that write into a live IDevice
 * also pass the device provider of the first database known to the imported device manager.
 * Parameter-set, parameter-file, property and custom-menu merges run without a provider.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Services.Devices;

namespace FenveZa.Services.Parameters.ParameterManager.Merging
{
    [Export(typeof(IDeviceMergeManager))]
    public class MergeManager : IDeviceMergeManager
    {
        /// <summary>
        /// Supplied by MEF composition and read only when a device-target merge needs
        /// DeviceProvider.
        /// </summary>
        [Import]
        private IDeviceManager _deviceManager;

        /// <summary>
        /// First() throws InvalidOperationException when the device manager has no databases, so
        /// device-target merges need at least one loaded database.
        /// </summary>
        private IDeviceProvider DeviceProvider { get { return _deviceManager.DeviceDatabases.First().DeviceProvider; } }

        public MergeResults CanMerge(object target, object source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family)
        {
            // Arguments are swapped on purpose, because the static routine takes source before
            // target.
            return FenveZa.Parameters.ParameterManager.CanMerge(source, target, typeRestriction);
        }

        public MergeResults Merge(MergeOptions options, IDevice target, IDevice source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family)
        {
            return FenveZa.Parameters.ParameterManager.Merge(source, target, options, typeRestriction, DeviceProvider);
        }

        public MergeResults Merge(IParameters target, IParameters source, MergeOptions options = MergeOptions.DriveOnly)
        {
            return FenveZa.Parameters.ParameterManager.Merge(source, target, options);
        }

        public MergeResults Merge(MergeOptions options, IParameterFile target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family)
        {
            return FenveZa.Parameters.ParameterManager.Merge(source, target, options, typeRestriction);
        }

        public MergeResults Merge(MergeOptions options, IDevice target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family)
        {
            return FenveZa.Parameters.ParameterManager.Merge(source, target, options, typeRestriction, DeviceProvider);
        }

        public MergeResults MergeProperties(MergeOptions options, IPropertyCollection target, IPropertyCollection source)
        {
            return FenveZa.Parameters.ParameterManager.MergeProperties(source, target, options);
        }

        public MergeResults MergeCustomMenus(IDevice target, IFileValueProvider source, MergeOptions options = MergeOptions.DriveAndOptions)
        {
            return FenveZa.Parameters.ParameterManager.MergeCustomMenus(source, target, options);
        }

        public MergeResults MergeCustomMenus(IParameterFile target, IDevice source, MergeOptions options = MergeOptions.DriveAndOptions)
        {
            return FenveZa.Parameters.ParameterManager.MergeCustomMenus(source, target, options);
        }
    }
}
