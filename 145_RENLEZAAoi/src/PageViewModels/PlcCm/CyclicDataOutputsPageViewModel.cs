/*
 * Supplies the output direction of the cyclic data page. Every dependency is passed straight to
 * CyclicDataPageViewModelBase, and this class only fixes the direction flag and the title wording.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using AutoMapper;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

    public sealed class CyclicDataOutputsPageViewModel : CyclicDataPageViewModelBase
    {
        public CyclicDataOutputsPageViewModel(IPageViewModelAggregateService aggregateService, IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory, IAxisConfiguration axisConfiguration, IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IErrorService errorService, IDataRepository dataRepository, IErrorDisplayViewModelFactory errorDisplayViewModelFactory) : base(aggregateService, parameterModelFactory, mapper, parameterContentModelFactory, axisConfiguration, primaryOptionModuleSelectorService, errorService, dataRepository, errorDisplayViewModelFactory)
        {
        }

        /// <summary>
        /// False makes the base keep only parameter maps not marked as inputs for the current
        /// control type, and gives the help id Output.
        /// </summary>
        protected override bool IsInput => false;

        /// <summary>
        /// The output summary reuses the inputs summary format resource and changes only the
        /// inserted word, AoiViewFrom.
        /// </summary>
        public override string SummaryTitle => string.Format(Resources.CyclicDataInputsViewSummaryTitle, Resources.AoiViewFrom);

        /// <summary>
        /// Both titles use the same formats as the inputs page, with the output word inserted.
        /// </summary>
        public override string TextConfigurableTitle => string.Format(Resources.CyclicDataInputsViewConfigurableTitle, Resources.AoieViewOutput);

        public override string TextNoneEditableTitle => string.Format(Resources.CyclicDataInputsViewNonEditableTitle, Resources.AoieViewOutput);
    }
}
