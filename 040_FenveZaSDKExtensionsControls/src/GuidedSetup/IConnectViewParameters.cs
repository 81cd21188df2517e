/*
 * Pairs a view's cached parameter list with an accessor for monitored parameters.
 */
using FenveZa.Parameters;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup
{
    public interface IConnectViewParameters
    {
        ParameterList CachedParameters { get; }
        IDeviceParameterAccessor MonitoredParameters { get; }
    }
}
