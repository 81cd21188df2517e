/*
 * Declares the comparison operations: a check whether two objects can be compared, plus
 * comparisons of device with device, file with file and device with file. Each comparison returns
 * overall results and passes the differences back through an out list.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Compares devices and parameter files (exported by 055's CompareManager over
    /// FenveZa.Parameters.ParameterManager).
    /// </summary>
    public interface IDeviceCompareManager
    {
        /// <summary>
        /// Takes plain objects, so callers can test any pairing before choosing a typed Compare
        /// overload.
        /// </summary>
        bool CanCompare(object source, object target, CompareRestrictions typeRestriction = CompareRestrictions.None);

        CompareResults Compare(IDevice source, IDevice target, out List<CompareDifference> parameters, CompareOptions options = CompareOptions.None, CompareRestrictions typeRestriction = CompareRestrictions.None);

        CompareResults Compare(IParameterFile source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction = CompareRestrictions.None);

        CompareResults Compare(IDevice source, IParameterFile target, out List<CompareDifference> parameters, CompareOptions options, CompareRestrictions typeRestriction = CompareRestrictions.None);
    }
}
