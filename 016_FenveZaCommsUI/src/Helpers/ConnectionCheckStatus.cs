/*
 * Three connection-check outcomes, whose explicit values fix each one at 0, 1 or 2.
 */
namespace FenveZa.Comms.UI.Helpers
{
    public enum ConnectionCheckStatus
    {
        InvalidIpAddress = 0,
        IpAddressConflict = 1,
        ConnectionOk = 2,
    }


}
