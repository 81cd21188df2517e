/*
 * Decides whether an option module in a slot may serve as the primary PLC communication module
 * here, by matching its classifier against a fixed ID list.
 */
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    public class PrimaryOptionModuleValidityServiceSiemens : IPrimaryOptionModuleValidityService
    {
        private readonly int[] _validPlcCommunicationModuleIds =
        {
            65966,
            65973,
            65970
        };

        public bool IsValidAsPrimaryModule(Devices.IClassifier slotDeviceClassifier)
        {
            // Tries each listed ID through IsOneOf and stops at the first match; only the last ID
            // differs from the Rockwell list.
            return _validPlcCommunicationModuleIds.Any(x => slotDeviceClassifier.IsOneOf(x));
        }
    }
}
