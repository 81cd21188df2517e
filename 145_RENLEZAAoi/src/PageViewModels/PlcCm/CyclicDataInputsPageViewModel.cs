/*
 * Supplies the input direction of the cyclic data page. Every dependency is passed unchanged to
 * CyclicDataPageViewModelBase, and this class only fixes the direction flag and fills the shared
 * title formats with input-side resource words.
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

    public sealed class CyclicDataInputsPageViewModel : CyclicDataPageViewModelBase
    {
        public CyclicDataInputsPageViewModel(IPageViewModelAggregateService aggregateService, IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory, IAxisConfiguration axisConfiguration, IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, IErrorService errorService, IDataRepository dataRepository, IErrorDisplayViewModelFactory errorDisplayViewModelFactory) : base(aggregateService, parameterModelFactory, mapper, parameterContentModelFactory, axisConfiguration, primaryOptionModuleSelectorService, errorService, dataRepository, errorDisplayViewModelFactory)
        {
        }

        /// <summary>
        /// True makes the base accept only parameter maps marked as inputs for the current control
        /// type, and gives the help id Input.
        /// </summary>
        protected override bool IsInput => true;

        /// <summary>
        /// The summary format is filled with the AoiViewTo resource; the outputs page fills the
        /// same format with AoiViewFrom.
        /// </summary>
        public override string SummaryTitle => string.Format(Resources.CyclicDataInputsViewSummaryTitle, Resources.AoiViewTo);

        public override string TextConfigurableTitle => string.Format(Resources.CyclicDataInputsViewConfigurableTitle, Resources.AoieViewInput);

        public override string TextNoneEditableTitle => string.Format(Resources.CyclicDataInputsViewNonEditableTitle, Resources.AoieViewInput);
    }
}
