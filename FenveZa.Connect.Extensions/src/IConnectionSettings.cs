using FenveZa.Connection;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// How the device is reached.
    /// </summary>
    public interface IConnectionSettings
    {
        CommsAddress Address { get; }

        int ComPort { get; }

        int BaudRate { get; }
    }
}
