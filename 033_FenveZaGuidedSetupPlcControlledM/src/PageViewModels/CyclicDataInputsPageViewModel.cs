/*
 * Supplies the input side of the cyclic data page by passing every dependency unchanged to
 * CyclicDataPageViewModelBase. It overrides only the direction flag and the input wording of the
 * titles. It holds no state of its own, and each title is rebuilt from resources on every read.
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

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;

public sealed class CyclicDataInputsPageViewModel : CyclicDataPageViewModelBase
{
    public CyclicDataInputsPageViewModel(IPageViewModelAggregateService aggregateService,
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
    /// True makes the base class report "Input" as its help id.
    /// </summary>
    protected override bool IsInput => true;

    /// <summary>
    /// Fills the shared summary format with the "to" wording; the outputs page uses the same format
    /// with the "from" wording.
    /// </summary>
    public override string SummaryTitle => string.Format(Resources.CyclicDataInputsViewSummaryTitle, Shared.Properties.Resources.AoiViewTo);

    /// <summary>
    /// The format string is the base field that Obsalia sets to either the custom Rockwell title
    /// or the standard non-editable title.
    /// </summary>
    public override string TextConfigurableTitle => $"{string.Format(TextConfigurableWithCustomName, Shared.Properties.Resources.AoieViewInput)}";

    /// <summary>
    /// Unlike TextConfigurableTitle, this uses the fixed non-editable resource directly, so it does
    /// not depend on the field that the base class's Obsalia method assigns.
    /// </summary>
    public override string TextNoneEditableTitle => string.Format(Resources.CyclicDataInputsViewNonEditableTitle, Shared.Properties.Resources.AoieViewInput);
}
