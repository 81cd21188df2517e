/*
 * Backs the multi-leader page. It maps content from the content service into view models through
 * AutoMapper and keeps the IP configuration answer in step with the coordinator in both
 * directions. The question's selection is written to the coordinator, and the coordinator's change
 * of IsIpConfigurationApplicable is passed on as this page's own property change.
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
	public sealed class MultiLeaderPageViewModel : PageViewModelBase
	{
		#region Constructor and DI
		private readonly IMultiLeaderSetupCoordinator _coordinator;
		private readonly IMultiLeaderContentService _contentService;
		private readonly IMapper _mapper;
		public MultiLeaderPageViewModel(IPageViewModelAggregateService aggregateService,
			IMultiLeaderSetupCoordinator coordinator,
			IMultiLeaderContentService contentService,
			IMapper mapper)
			: base(aggregateService)
		{
			_coordinator = coordinator;
			_contentService = contentService;
			_mapper = mapper;

			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

			var ipConfigurationQuestion = _contentService.IpConfigurationQuestion;
			IpConfigurationQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(ipConfigurationQuestion);
			// If the mapping yields null, the property stays null and no handler is attached. The
			// selection is seeded from the coordinator before subscribing, so this first
			// assignment is not written back to it.
			if (IpConfigurationQuestionViewModel != null)
			{
				IpConfigurationQuestionViewModel.SelectedValue = coordinator.IsIpConfigurationViaDhcp;
				IpConfigurationQuestionViewModel.PropertyChanged += IpConfigurationQuestionViewModelOnPropertyChanged;
			}
		}
		#endregion

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only IsIpConfigurationApplicable is forwarded; other coordinator changes do not
			// refresh this page.
			if (Equals(e.PropertyName, nameof(_coordinator.IsIpConfigurationApplicable)))
				RaisePropertyChanged(nameof(IsIpConfigurationApplicable));
		}

		#region Properties
		public bool IsIpConfigurationApplicable => _coordinator.IsIpConfigurationApplicable;
		public IImageContentViewModel TitleContentViewModel
		{
			get
			{
				var model = _contentService.TitleContent;
				return _mapper.Map<IImageContentViewModel>(model);
			}
		}
		public IParameterContentViewModel PumpNodeIdContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var pumpNodeIdContent = _contentService.PumpNodeIdContent;
					return pumpNodeIdContent;
				});
			}
		}
		/// <summary>
		/// Mapped once in the constructor, unlike the content properties, so its selection and its
		/// handler survive across reads.
		/// </summary>
		public IMultipleChoiceQuestionViewModel IpConfigurationQuestionViewModel { get; }

		public IParameterContentViewModel IpConfigurationContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.IpConfigurationContent;
					return model;
				});
			}
		}
		public IParameterContentViewModel SequencingContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var sequencingContent = _contentService.SequencingContent;
					return sequencingContent;
				});
			}
		}
		public IParameterContentViewModel PumpCommsLossContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.PumpCommunicationsLossContent;
					return model;
				});
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Used by every parameter content property: the content is fetched and mapped at read
		/// time, so each get yields a new view model built from the content service's current
		/// value.
		/// </summary>
		private IParameterContentViewModel GetParameterContentViewModel(
			System.Func<IParameterContentModel> func)
		{
			var model = func.Invoke();
			var viewModel = _mapper.Map<IParameterContentViewModel>(model);
			return viewModel;
		}

		#region Events
		private void IpConfigurationQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (object.Equals(e.PropertyName, nameof(IpConfigurationQuestionViewModel.SelectedValue)))
			{
				// Copies the new answer to the coordinator only when SelectedValue changed; other
				// property changes on the question are ignored.
				_coordinator.IsIpConfigurationViaDhcp = IpConfigurationQuestionViewModel.SelectedValue;
			}
		}
		#endregion
		#endregion
	}
}
