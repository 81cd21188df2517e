/*
 * Declares a blocking and a task-based way to send one ECMPUserRequest to a CommsAddress over a
 * given Protocol, each returning the T_RESPONSE_STATUS together with the response.
 */
namespace FenveZa.Services.Devices.Connections
{
    using FenveZa.CommsServer;
    using FenveZa.Connection;
    using Protocol = FenveZa.CommsServer.Protocol;
    using System.Threading.Tasks;

    public interface ISyncCommsTasks
    {
        (T_RESPONSE_STATUS retVal, ECMPUserResponse response) GetRequestResponse(Protocol protocol, CommsAddress address, ECMPUserRequest request);
        Task<(T_RESPONSE_STATUS retVal, ECMPUserResponse response)> GetRequestResponseTask(Protocol protocol, CommsAddress address, ECMPUserRequest request);
    }
}
