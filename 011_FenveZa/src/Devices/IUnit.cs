using FenveZa.Properties;

namespace FenveZa.Devices
{
    /// <summary>
    /// A measurement unit of a device database: its id and its texts (symbol, tool tip).
    /// </summary>
    public interface IUnit : IPropertyAccessor
    {
        int Value { get; }
    }
}
