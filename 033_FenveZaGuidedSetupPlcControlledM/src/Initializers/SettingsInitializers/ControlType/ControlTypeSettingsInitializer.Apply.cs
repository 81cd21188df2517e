using System.Linq;
using FenveZa.GuidedSetup.Shared.Initializers;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.ControlType
{
    public sealed partial class ControlTypeSettingsInitializer
    {
        /// <summary>
        /// Writes the parameter values mapped to the current control type; a missing map sets
        /// nothing and still succeeds.
        /// </summary>
        public IInitializerResponse Apply()
        {
            var parameterSettingMapData = _dataRepository.GetControlTypeParameterValueMap();
            if (parameterSettingMapData != null)
            {
                _parameterHelper.SetParametersValues(_cachedParameterRepository.Parameter, parameterSettingMapData.Where(IsCurrentControlType).ToList());
            }

            return InitializerResponse.Succeeded();
        }
    }
}
