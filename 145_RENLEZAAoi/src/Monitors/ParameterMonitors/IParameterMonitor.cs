namespace RENLEZA.Aoi.Monitors.ParameterMonitors
{
    /// <summary>
    /// A monitor that watches drive parameters and keeps related values consistent; the view resolves
    /// every bound monitor once so that each subscribes from its constructor.
    /// </summary>
    public interface IParameterMonitor
    {
    }
}
