namespace FenveZa.GuidedSetup.PlcControlledMotion.Models.OptionModule
{
    using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.Shared.Models.OptionModule;
    using FenveZa.GuidedSetup.Shared.Services.ChangeSlotModuleService;

    /// <summary>
    /// An option module slot whose module can also be chosen as the primary (PLC communication)
    /// module, when this PLC's validity service accepts the device fitted.
    /// </summary>
    public class OptionModuleWithPrimarySelectionSelectorModel : OptionModuleSelectorModel, IOptionModuleWithPrimarySelectionSelectorModel
    {
        private readonly IPrimaryOptionModuleValidityService _validityService;
        private bool _isSelectedAsPrimary;

        public OptionModuleWithPrimarySelectionSelectorModel(IChangeSlotModuleService changeSlotModuleService, IOptionModuleSelectorHelper optionModuleSelectorHelper, IPrimaryOptionModuleValidityService validityService)
            : base(changeSlotModuleService, optionModuleSelectorHelper)
        {
            _validityService = validityService;
        }

        public bool IsValidAsPrimary => _validityService.IsValidAsPrimaryModule(SelectedDevice);

        public bool IsSelectedAsPrimary
        {
            get => _isSelectedAsPrimary;
            set => SetProperty(ref _isSelectedAsPrimary, value, nameof(IsSelectedAsPrimary));
        }
    }
}
