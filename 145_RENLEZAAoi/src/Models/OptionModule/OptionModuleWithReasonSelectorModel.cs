namespace RENLEZA.Aoi.Models.OptionModule
{
	#region Using directives

	using System.ComponentModel;
	using RENLEZA.Aoi.Helpers;
	using RENLEZA.Aoi.Services.ChangeSlotModuleService;

	#endregion

	/// <summary>
	/// Implementation of the <see cref="IOptionModuleSelectorWithReasonModel"/> and the <see cref="OptionModuleSelectorModel"/>
	/// </summary>
	public class OptionModuleWithReasonSelectorModel : OptionModuleSelectorModel, IOptionModuleSelectorWithReasonModel
	{
		#region Constructors

		/// <summary>
		/// Constructor that take the change slot module service, the option module selector helper
		/// </summary>
		/// <param name="changeSlotModuleService">Instance of the <see cref="IChangeSlotModuleService"/></param>
		/// <param name="optionModuleSelectorHelper">Instance of the <see cref="IOptionModuleSelectorHelper"/></param>
		public OptionModuleWithReasonSelectorModel(IChangeSlotModuleService changeSlotModuleService, IOptionModuleSelectorHelper optionModuleSelectorHelper) : base(changeSlotModuleService, optionModuleSelectorHelper)
		{
			// The model subscribes to its own notifications so that every reported change of
			// SelectedDevice clears the reason.
			PropertyChanged += OnPropertyChanged;
		}


		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(SelectedDevice)))
			{
				// A new selection needs a new reason. During Initialize no notification is raised,
				// so the reason is not cleared then.
				SelectionReason = string.Empty;
			}
		}


		/// <summary>
		/// <see cref="IOptionModuleSelectorWithReasonModel.SelectionReason"/>
		/// </summary>
		public string SelectionReason
		{
			get => _selectionReason;

			set => SetProperty(ref _selectionReason, value, nameof(SelectionReason));
		}

		/// <summary>
		/// Backing field of <see cref="SelectionReason"/>.
		/// </summary>
		private string _selectionReason;

		#endregion
	}
}
