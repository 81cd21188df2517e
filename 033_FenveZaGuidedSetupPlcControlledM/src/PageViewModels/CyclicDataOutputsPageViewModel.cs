/*
 * Supplies the output side of the cyclic data page by handing every dependency unchanged to
 * CyclicDataPageViewModelBase. It overrides only the direction flag and the output wording of the
 * titles, and each title is rebuilt from resources on every read.
 */
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class CyclicDataOutputsPageViewModel : CyclicDataPageViewModelBase
    {
        public CyclicDataOutputsPageViewModel(IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory,
            IAxisConfiguration axisConfiguration,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IErrorService errorService,
            IControlTypeMapDataRepository dataRepository,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory)
            : base(aggregateService,
                parameterModelFactory,
                mapper,
                parameterContentModelFactory,
                axisConfiguration,
                primaryOptionModuleSelectorService,
                errorService,
                dataRepository,
                errorDisplayViewModelFactory)
        {
        }

        /// <summary>
        /// False makes the base class report "Output" as its help id.
        /// </summary>
        protected override bool IsInput => false;

        /// <summary>
        /// Reuses the inputs summary format resource; only the inserted word changes, here the
        /// "from" wording instead of "to".
        /// </summary>
        public override string SummaryTitle => string.Format(Resources.CyclicDataInputsViewSummaryTitle, Shared.Properties.Resources.AoiViewFrom);

        /// <summary>
        /// The format string is whichever title Obsalia last chose, filled with the output
        /// wording.
        /// </summary>
        public override string TextConfigurableTitle => $"{string.Format(TextConfigurableWithCustomName, Shared.Properties.Resources.AoieViewOutput)}";

        /// <summary>
        /// Built from the same non-editable resource as the inputs page and filled with the output
        /// wording, so it stays independent of the title chosen in the base class.
        /// </summary>
        public override string TextNoneEditableTitle => string.Format(Resources.CyclicDataInputsViewNonEditableTitle, Shared.Properties.Resources.AoieViewOutput);
    }
}
