using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.PlcCommunicationDevice.PlcCm
{
    public sealed partial class PlcCommunicationDeviceSettingsInitializer
    {
        /// <summary>
        /// Applies the map entries of the axis's current control type, reading drive parameters from the
        /// cached repository and module parameters from the Ethernet device; with no device nothing is
        /// applied and the initializer fails.
        /// </summary>
        private IInitializerResponse DoStuff(IConnectDevice selectedEthernetDevice, IEnumerable<IParameterSettingControlTypeFullMap> categoryMap)
        {
            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            _parameterHelper.SetParameterSettingMap(categoryMap.Where(pc).ToList(), _parameterRepository.Parameter, selectedEthernetDevice.Parameter);
            return InitializerResponse.Succeeded();
        }
    }
}
