/*
 * Decides whether an option module in a slot may serve as the primary PLC communication module
 * here, by matching its classifier against a fixed ID list.
 */
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    public class PrimaryOptionModuleValidityServiceRockwell : IPrimaryOptionModuleValidityService
    {
        private readonly int[] _validPlcCommunicationModuleIds =
        {
            65966,
            65973,
            65969
        };

        public bool IsValidAsPrimaryModule(Devices.IClassifier slotDeviceClassifier)
        {
            // Tries each listed ID through IsOneOf and stops at the first match; two IDs also
            // appear in the Siemens list.
            return _validPlcCommunicationModuleIds.Any(x => slotDeviceClassifier.IsOneOf(x));
        }
    }
}
