namespace FenveZa.GuidedSetup.Shared.DataModel
{
    /// <summary>
    /// An analogue I/O terminal's data.
    /// </summary>
    public interface IAnalogIoParameterData : IIoParameterData
    {
    }
}
