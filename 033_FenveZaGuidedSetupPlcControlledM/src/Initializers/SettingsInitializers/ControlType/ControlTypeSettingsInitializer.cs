/*
 * Holds an axis configuration, a cached parameter repository, a parameter helper and a
 * parameter-map repository for a settings initializer that applies to every setup. It also holds a
 * predicate that keeps only control-type value-map entries matching the axis's current control
 * type.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.ControlType
{
    public sealed partial class ControlTypeSettingsInitializer : ISettingsInitializer
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameterHelper _parameterHelper;
        private readonly IParameterMapDataRepository _dataRepository;

        public ControlTypeSettingsInitializer(
            IAxisConfiguration axisConfiguration,
            ICachedParameterRepository cachedParameterRepository,
            IParameterHelper parameterHelper,
            IParameterMapDataRepository dataRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        /// <summary>
        /// Applicability is unconditional, so this initializer never opts out.
        /// </summary>
        public bool IsApplicable => true;

        /// <summary>
        /// Reads CurrentControlType on every call, so a filter built on this predicate matches
        /// whatever control type is current when it runs. For example, an entry for
        /// ElectronicGearBox passes only while the axis is set to ElectronicGearBox.
        /// </summary>
        private bool IsCurrentControlType(IParameterSettingControlTypeValueMap x)
        {
            var matches = x.ControlType == _axisConfiguration.CurrentControlType;

            return matches;
        }

    }
}
