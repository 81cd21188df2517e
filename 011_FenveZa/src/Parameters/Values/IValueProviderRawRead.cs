namespace FenveZa.Common.Parameters.Values
{
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Reads values as the device holds them, without conversion.
    /// </summary>
    public interface IValueProviderRawRead
    {
        PValue GetValueRaw(int menuNumber, int parameterNumber);
    }
}
