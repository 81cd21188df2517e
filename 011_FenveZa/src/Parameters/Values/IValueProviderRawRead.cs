namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Reads values as the device holds them, without conversion.
    /// </summary>
    public interface IValueProviderRawRead
    {
        PValue GetValueRaw(int menuNumber, int parameterNumber);
    }
}
