/*
 * Lets callers compare devices and parameter files with each other by forwarding each call to the
 * static comparison methods on FenveZa.Parameters.ParameterManager. It is exported through MEF as
 * IDeviceCompareManager. The two overloads that take a parameter file also pass a device provider
 * taken from the device manager's first device database. CanCompare and the device-to-device
 * compare need no provider.
 */
#region

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices;

#endregion

namespace FenveZa.Services.Parameters.ParameterManager.Comparing
{
    [Export(typeof(IDeviceCompareManager))]
    public class CompareManager : IDeviceCompareManager
    {
        #region Fields

        /// <summary>
        /// Filled in by MEF composition. An instance created with new leaves this null, so
        /// DeviceProvider would fail on first access.
        /// </summary>
        [Import]
        private IDeviceManager _deviceManager;

        #endregion

        #region Properties

        /// <summary>
        /// Evaluated on every access rather than cached. First() throws InvalidOperationException
        /// when DeviceDatabases is empty, so only the parameter-file overloads need at least one
        /// database loaded.
        /// </summary>
        private IDeviceProvider DeviceProvider => _deviceManager.DeviceDatabases.First().DeviceProvider;

        #endregion

        #region IDeviceCompareManager Members

        public bool CanCompare(object source, object target, CompareRestrictions typeRestriction = CompareRestrictions.None)
        {
            return FenveZa.Parameters.ParameterManager.CanCompare(source, target, typeRestriction);
        }

        public CompareResults Compare(IDevice source, IDevice target, out List<CompareDifference> parameters, CompareOptions options = CompareOptions.None, CompareRestrictions typeRestriction = CompareRestrictions.None)
        {
            // Both sides are live devices, so the comparison runs without a device provider.
            return FenveZa.Parameters.ParameterManager.Compare(source, target, out parameters, options, typeRestriction);
        }

        public CompareResults Compare(IParameterFile source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction = CompareRestrictions.None)
        {
            // A parameter file carries values but no device definition, so the provider is passed
            // so the files can be compared.
            return FenveZa.Parameters.ParameterManager.Compare(source, target, out parameters, options, DeviceProvider, typeRestriction);
        }

        /// <summary>
        /// Compares a device to a parameter file
        /// </summary>
        /// <param name="source">Device</param>
        /// <param name="target">Parameter file</param>
        /// <param name="parameters">Any different parameters</param>
        /// <param name="options">Desired comparison options</param>
        public CompareResults Compare(IDevice source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction = CompareRestrictions.None)
        {
            // The file side needs the same device provider as in the file-to-file overload.
            return FenveZa.Parameters.ParameterManager.Compare(source, target, out parameters, options, DeviceProvider, typeRestriction);
        }

        #endregion
    }
}
