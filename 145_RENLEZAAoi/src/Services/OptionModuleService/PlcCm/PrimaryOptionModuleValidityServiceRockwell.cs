/*
 * Decides whether a slot device can act as the primary option module by matching its classifier
 * against a fixed id list.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
    using System.Linq;
    using FenveZa.Devices;

    public class PrimaryOptionModuleValidityServiceRockwell : IPrimaryOptionModuleValidityService
    {
        private readonly int[] _validPlcCommunicationModuleIds =
        {
            65966,
            65973,
            65969,
        };

        public bool IsValidAsPrimaryModule(IClassifier slotDeviceClassifier)
        {
            // True as soon as any listed id matches the classifier.
            return _validPlcCommunicationModuleIds.Any(x => slotDeviceClassifier.IsOneOf(x));
        }
    }
}
