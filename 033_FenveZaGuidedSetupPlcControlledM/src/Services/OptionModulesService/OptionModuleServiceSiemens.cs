using System.ComponentModel.Composition;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    /// <summary>
    /// Provides service for Siemens PLC option module.
    /// </summary>
    [Export(typeof(IHandleAppSettings))]
    [Export(typeof(IPrimaryOptionModuleService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class OptionModuleServiceSiemens : PlcOptionModuleServiceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModuleServiceSiemens"/> class.
        /// </summary>
        [ImportingConstructor]
        public OptionModuleServiceSiemens(
            IConnectDevice connectDevice,
            IOptionModuleSelectorModelAutoFactory2 selectorModelFactory,
            IPrimaryOptionModuleValidityService optionModuleValidityService)
            : base(connectDevice, selectorModelFactory, optionModuleValidityService)
        {
        }

        /// <inheritdoc />
        protected override int PlcCommunicationModuleId => 65970;
    }
}
