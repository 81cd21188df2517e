using FenveZa.Connection;

namespace FenveZa.Identification
{
    /// <summary>
    /// Identifies the device at the other end of a connection.
    /// </summary>
    public interface ICommsNodeIdentification
    {
        CommsNodeIdentification DeviceIdentification { get; }

        IdentificationStatus IdentificationStatus { get; }

        IdentificationStatus Identify(IConnection connection = null);

        IdentificationStatus RequeryIdentity(out CommsNodeIdentification newid, IConnection connection = null);
    }
}
