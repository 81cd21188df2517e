/*
 * A monitored property that also exposes an option DeviceStatus value.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using FenveZa.Connect.Views.ProjectOverview.Segments.Values;

    public interface IMonitoredOptionStatus : IMonitoredProperty
    {
        DeviceStatus OptionStatus { get; }
    }
}
