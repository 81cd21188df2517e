using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.PlcCommunicationDevice
{
    public sealed partial class PlcCommunicationDeviceSettingsInitializer
    {
        /// <summary>
        /// Applies the map entries of the current control type: drive parameters from the cached
        /// repository, module parameters from the PLC communication module. Without a module nothing
        /// is applied and the initializer fails.
        /// </summary>
        private IInitializerResponse DoStuff(IConnectDevice plcCommunicationModule, IEnumerable<IParameterSettingControlTypeFullMap> parameterMap)
        {
            if (plcCommunicationModule == null)
            {
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            _parameterHelper.SetParameterSettingMap(parameterMap.Where(IsCurrentControlType).ToList(), _parameterRepository.Parameter, plcCommunicationModule.Parameter);
            return InitializerResponse.Succeeded();
        }
    }
}
