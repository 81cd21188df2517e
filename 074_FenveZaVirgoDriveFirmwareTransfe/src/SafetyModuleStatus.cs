/*
 * Tells whether a safety module is absent, operating or not operating.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    internal enum SafetyModuleStatus
    {
        NoModule = 0,
        Operating = 1,
        NotOperating = 2
    }
}
