/*
 * Decides whether an option module in a slot may serve as the primary PLC communication module
 * here, by matching its classifier against a fixed list of IDs.
 */
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    public class PrimaryOptionModuleValidityServiceCodesysEcat : IPrimaryOptionModuleValidityService
    {
        private readonly int[] _validPlcCommunicationModuleIds =
        {
            65971,
            65967
        };

        public bool IsValidAsPrimaryModule(Devices.IClassifier slotDeviceClassifier)
        {
            // Tries each listed ID through IsOneOf in turn and stops at the first match.
            return _validPlcCommunicationModuleIds.Any(x => slotDeviceClassifier.IsOneOf(x));
        }
    }
}
