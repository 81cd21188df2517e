/*
 * Backs the no-flow page with two questions, whether a flow switch is fitted and whether software
 * detection of no flow is required, each seeded from the coordinator and written back to it.
 * Content for the page is fetched from the content service and mapped by AutoMapper on every read.
 * Coordinator changes to the error message, the software detection flag and the flow switch answer
 * become change notices for the page's derived properties.
 */
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
	public sealed class NoFlowPageViewModel : PageViewModelBase
	{
		#region Constructor and DI
		private readonly INoFlowSetupCoordinator _coordinator;
		private readonly INoFlowSetupContentService _contentService;
		private readonly IMapper _mapper;
		public NoFlowPageViewModel(IPageViewModelAggregateService aggregateService,
			INoFlowSetupCoordinator coordinator,
			INoFlowSetupContentService contentService,
			IMapper mapper)
			: base(aggregateService)
		{
			_contentService = contentService;
			_coordinator = coordinator;
			_mapper = mapper;

			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

			var flowSwitchQuestion = _contentService.FlowSwitchQuestion;
			FlowSwitchQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(flowSwitchQuestion);
			// Seeded before subscribing, so the initial selection is not pushed back to the
			// coordinator; a null mapping leaves the question null with no handler.
			if (FlowSwitchQuestionViewModel != null)
			{
				FlowSwitchQuestionViewModel.SelectedValue = coordinator.IsFlowSwitchFitted;
				FlowSwitchQuestionViewModel.PropertyChanged += FlowSwitchQuestionViewModelOnPropertyChanged;
			}

			var softwareDetectionQuestion = _contentService.SoftwareDetectionQuestion;
			SoftwareDetectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(softwareDetectionQuestion);
			// Follows the same pattern as the flow switch question, tied to
			// IsSoftwareDetectionOfNoFlowRequired.
			if (SoftwareDetectionQuestionViewModel != null)
			{
				SoftwareDetectionQuestionViewModel.SelectedValue = coordinator.IsSoftwareDetectionOfNoFlowRequired;
				SoftwareDetectionQuestionViewModel.PropertyChanged += SoftwareDetectionQuestionViewModelOnPropertyChanged;
			}
		}
		#endregion

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// One error message change raises both properties, since HasSetupErrorMessage is
			// derived from SetupErrorMessage.
			if (Equals(e.PropertyName, nameof(_coordinator.SetupErrorMessage)))
			{
				RaisePropertyChanged(nameof(HasSetupErrorMessage));
				RaisePropertyChanged(nameof(SetupErrorMessage));
			}
			if (Equals(e.PropertyName, nameof(_coordinator.SoftwareDetectionSetupRequired)))
				RaisePropertyChanged(nameof(SoftwareDetectionSetupRequired));
			// FlowSwitchSetupRequired has no stored value, so a change of IsFlowSwitchFitted on
			// the coordinator is the cue to read it again.
			if (Equals(e.PropertyName, nameof(_coordinator.IsFlowSwitchFitted)))
				RaisePropertyChanged(nameof(FlowSwitchSetupRequired));
		}

		#region Properties
		public IParameterContentViewModel TitleContent
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.TitleContent;
					return model;
				});
			}
		}

		/// <summary>
		/// Mapped once in the constructor, so the selection and its handler persist, unlike the
		/// content properties, which are mapped anew on each get.
		/// </summary>
		public IMultipleChoiceQuestionViewModel FlowSwitchQuestionViewModel { get; }
		
		/// <summary>
		/// True only for the answer value 1; any other value, such as 0, makes it false. For
		/// example, choosing the answer with value 1 sets the coordinator's IsFlowSwitchFitted to
		/// 1, and once the coordinator reports that change, this property reads true.
		/// </summary>
		public bool FlowSwitchSetupRequired => _coordinator.IsFlowSwitchFitted == 1;
		
		public IIoParameterContentViewModel FlowSwitchIoContent
		{
			get
			{
				return GetIoParameterContentViewModel(() =>
				{
					var model = _contentService.FlowSwitchIoContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel FlowSwitchContent
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.FlowSwitchContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel StopSystemTitle
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.StopSystemTitleContent;
					return model;
				});
			}
		}

		public IMultipleChoiceQuestionViewModel SoftwareDetectionQuestionViewModel { get; }

		public IParameterContentViewModel SoftwareDetectionContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.SoftwareDetectionContent;
					return model;
				});
			}
		}

		public bool SoftwareDetectionSetupRequired => _coordinator.SoftwareDetectionSetupRequired;

		/// <summary>
		/// False for both null and an empty string, so an error counts as present only when the
		/// coordinator has text in SetupErrorMessage.
		/// </summary>
		public bool HasSetupErrorMessage => !string.IsNullOrEmpty(_coordinator.SetupErrorMessage);

		public string SetupErrorMessage => _coordinator.SetupErrorMessage;
		#endregion

		#region Private Methods
		private IParameterContentViewModel GetParameterContentViewModel(
			System.Func<IParameterContentModel> func)
		{
			var model = func.Invoke();
			var viewModel = _mapper.Map<IParameterContentViewModel>(model);
			return viewModel;
		}

		/// <summary>
		/// Works like the parameter helper but maps to the IO parameter content view model, which
		/// the flow switch IO content uses.
		/// </summary>
		private IIoParameterContentViewModel GetIoParameterContentViewModel(
			System.Func<IIoParameterContentModel> func)
		{
			var model = func.Invoke();
			var viewModel = _mapper.Map<IIoParameterContentViewModel>(model);
			return viewModel;
		}

		#region Events
		private void FlowSwitchQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (object.Equals(e.PropertyName, nameof(FlowSwitchQuestionViewModel.SelectedValue)))
			{
				_coordinator.IsFlowSwitchFitted = FlowSwitchQuestionViewModel.SelectedValue;
			}
		}

		/// <summary>
		/// Writes the software detection answer to the coordinator; whether setup is then required
		/// is read back from the coordinator's SoftwareDetectionSetupRequired rather than worked
		/// out here.
		/// </summary>
		private void SoftwareDetectionQuestionViewModelOnPropertyChanged(
			object sender, 
			PropertyChangedEventArgs e)
		{
			if (object.Equals(e.PropertyName, nameof(SoftwareDetectionQuestionViewModel.SelectedValue)))
			{
				_coordinator.IsSoftwareDetectionOfNoFlowRequired = SoftwareDetectionQuestionViewModel.SelectedValue;
			}
		}
		#endregion
		#endregion
	}
}
