namespace FenveZa.DeviceSupport.Olympian.Plugins
{
    /// <summary>
    /// Model voltage ratings (IModel.Voltage) the AC voltage ranges of the ID products depend on.
    /// </summary>
    public enum AcVoltageType
    {
        VoltageRange200 = 200,
        VoltageRange400 = 400,
    }

    /// <summary>
    /// Model voltage ratings (IModel.Voltage) the DC voltage ranges of the ID products depend on.
    /// </summary>
    public enum DcVoltageType
    {
        DcVoltageRange200 = 200,
        DcVoltageRange400 = 400,
    }
}
