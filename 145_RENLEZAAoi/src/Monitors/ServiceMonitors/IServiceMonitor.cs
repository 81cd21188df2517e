namespace RENLEZA.Aoi.Monitors.ServiceMonitors
{
    /// <summary>
    /// A monitor that watches a guided setup service and acts on its changes; the view resolves every
    /// bound monitor once so that each subscribes from its constructor.
    /// </summary>
    public interface IServiceMonitor
    {
    }
}
