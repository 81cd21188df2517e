/*
 * Decides whether a slot device can act as the primary option module by matching its classifier
 * against a fixed id list.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
    using System.Linq;
    using FenveZa.Devices;

    public class PrimaryOptionModuleValidityServiceSiemens : IPrimaryOptionModuleValidityService
    {
        /// <summary>
        /// Shares its first two ids with the other validity service; only the third differs.
        /// </summary>
        private readonly int[] _validPlcCommunicationModuleIds =
        {
            65966,
            65973,
            65970,
        };

        public bool IsValidAsPrimaryModule(IClassifier slotDeviceClassifier)
        {
            return _validPlcCommunicationModuleIds.Any(x => slotDeviceClassifier.IsOneOf(x));
        }
    }
}
