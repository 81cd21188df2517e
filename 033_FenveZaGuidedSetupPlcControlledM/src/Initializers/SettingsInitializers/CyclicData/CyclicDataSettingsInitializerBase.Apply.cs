using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.CyclicData
{
    public abstract partial class CyclicDataSettingsInitializerBase
    {
        /// <summary>
        /// Routes the cyclic parameters of the current control type between the given module and
        /// the drive, from this PLC's ResourceFile map. A null module fails with the cyclic data error.
        /// </summary>
        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            if (ResourceFile != string.Empty)
            {
                var parameterSettingMapData = _dataRepository.GetEthernetRoutingParameterMap(ResourceFile)
                                                             .Where(x => x.ControlType == _configuration.CurrentControlType)
                                                             .ToList();
                _parameterHelper.SetParameterSettingMap(parameterSettingMapData, selectedEthernetDevice.Parameter, _parameterRepository.Parameter, selectedEthernetDevice.Parameter);
            }

            return InitializerResponse.Succeeded();
        }
    }
}
