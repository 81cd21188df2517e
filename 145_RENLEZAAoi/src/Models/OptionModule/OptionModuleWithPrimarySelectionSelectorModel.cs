namespace RENLEZA.Aoi.Models.OptionModule
{
	#region Using directives

	using RENLEZA.Aoi.Helpers;
	using RENLEZA.Aoi.Services.ChangeSlotModuleService;
	using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

	#endregion

	/// <summary>
	/// Implementation of the <see cref="IOptionModuleWithPrimarySelectionSelectorModel"/>: the fitted module
	/// may be chosen as primary only when the controller vendor's validity service accepts it.
	/// </summary>
	public class OptionModuleWithPrimarySelectionSelectorModel : OptionModuleSelectorModel, IOptionModuleWithPrimarySelectionSelectorModel
	{
		private readonly IPrimaryOptionModuleValidityService _validityService;

		private bool _isSelectedAsPrimary;

		public OptionModuleWithPrimarySelectionSelectorModel(IChangeSlotModuleService changeSlotModuleService, IOptionModuleSelectorHelper optionModuleSelectorHelper, IPrimaryOptionModuleValidityService validityService) : base(changeSlotModuleService, optionModuleSelectorHelper)
		{
			_validityService = validityService;
		}

		/// <summary>
		/// <see cref="ISupportsPrimarySelection.IsValidAsPrimary"/>
		/// </summary>
		public bool IsValidAsPrimary => _validityService.IsValidAsPrimaryModule(SelectedDevice);

		/// <summary>
		/// <see cref="ISupportsPrimarySelection.IsSelectedAsPrimary"/>
		/// </summary>
		public bool IsSelectedAsPrimary
		{
			get => _isSelectedAsPrimary;
			set => SetProperty(ref _isSelectedAsPrimary, value, nameof(IsSelectedAsPrimary));
		}
	}
}
