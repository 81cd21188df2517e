namespace FenveZa.GuidedSetup.Shared.DataModel
{
    /// <summary>
    /// A digital I/O terminal's data.
    /// </summary>
    public interface IDigitalIoParameterData : IIoParameterData
    {
    }
}
