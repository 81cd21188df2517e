using System.ComponentModel.Composition;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    /// <summary>
    /// Provides service for Rockwell PLC option module.
    /// </summary>
    [Export(typeof(IHandleAppSettings))]
    [Export(typeof(IPrimaryOptionModuleService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class OptionModuleServiceRockwell : PlcOptionModuleServiceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModuleServiceRockwell"/> class.
        /// </summary>
        [ImportingConstructor]
        public OptionModuleServiceRockwell(
            IConnectDevice connectDevice,
            IOptionModuleSelectorModelAutoFactory2 selectorModelFactory,
            IPrimaryOptionModuleValidityService optionModuleValidityService)
            : base(connectDevice, selectorModelFactory, optionModuleValidityService)
        {
        }

        /// <inheritdoc />
        protected override int PlcCommunicationModuleId => 65969;
    }
}
