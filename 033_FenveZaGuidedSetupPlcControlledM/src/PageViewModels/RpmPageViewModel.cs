/*
 * Builds the speed detection and catch motor parameter groups of the RPM page once, at
 * construction. Each group is made from an enum of fields, turned into parameter models, wrapped
 * in one content model and mapped to a view model.
 */
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    /// <summary>
    /// Page with the speed detection and catch motor parameter groups.
    /// </summary>
    public sealed class RpmPageViewModel : PageViewModelBase
    {
        public RpmPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory)
            : base(aggregateService)
        {
            // Both groups are built in the constructor and kept for the page's lifetime; they are
            // not rebuilt when parameters change.
            SpeedDetectionModel = Create<RpmSetupViewSpeedDetectionField>(parameterModelFactory, parameterContentModelFactory, mapper);
            CatchMotorModel = Create<RpmSetupViewCatchMotorField>(parameterModelFactory, parameterContentModelFactory, mapper);
        }

        public IParameterContentViewModel CatchMotorModel { get; }

        public IParameterContentViewModel SpeedDetectionModel { get; }

        /// <summary>
        /// The parameter models are copied into a list first, so the content factory gets a
        /// finished list and the enum's fields are read only once per group.
        /// </summary>
        private static IParameterContentViewModel Create<T>(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper)
            where T : System.Enum
            => mapper.Map<IParameterContentViewModel>(parameterContentModelFactory.Build(parameterModelFactory.Build<T>().ToList()));
    }
}
