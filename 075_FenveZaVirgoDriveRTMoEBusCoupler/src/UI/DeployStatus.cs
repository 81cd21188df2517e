/*
 * Lifecycle of a deploy attempt; Unknown is the default before any attempt.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.UI
{
    public enum DeployStatus
    {
        Unknown,
        InProgress,
        Success,
        Fail
    }
}
