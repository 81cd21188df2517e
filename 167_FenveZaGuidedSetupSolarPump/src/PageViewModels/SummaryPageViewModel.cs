namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    using AutoMapper;
    using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
    using FenveZa.GuidedSetup.Shared.Models;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Properties;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Defines the <see cref="SummaryPageViewModel" />
    /// </summary>
    public sealed class SummaryPageViewModel : FenveZa.GuidedSetup.Shared.ViewModels.PageViewModelBase
    {
        /// <summary>
        /// Holds the apply setup content service
        /// </summary>
        private readonly IApplySetupContentService _contentService;

        /// <summary>
        /// Holds the mapper
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// The apply setup with documentation feedback co-ordinator
        /// </summary>
        private readonly IApplySetupWithDocumentationFeedbackCoordinator _coordinator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryPageViewModel"/> class.
        /// </summary>
        /// <param name="aggregateService">Defines the <see cref="IPageViewModelAggregateService" /></param>
        /// <param name="contentService">Defines the <see cref="IApplySetupContentService" /></param>
        /// <param name="mapper">Defines the <see cref="IMapper" /></param>
        /// <param name="coordinator">Defines the <see cref="IApplySetupWithDocumentationFeedbackCoordinator" /></param>
        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService, IApplySetupContentService contentService, IMapper mapper, IApplySetupWithDocumentationFeedbackCoordinator coordinator)
            : base(aggregateService)
        {
            this._contentService = contentService;
            this._mapper = mapper;
            this._coordinator = coordinator;

            // Removing the handler before adding it keeps this view model from being subscribed
            // twice, so an error produces only one message box.
            coordinator.PropertyChanged -= this.CoordinatorOnPropertyChanged;
            coordinator.PropertyChanged += this.CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Gets a <see cref="IParameterContentViewModel"/>
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                IParameterContentModel model = this._contentService.TitleContent;
                // Mapping happens on every read, so the title always follows the current content
                // model.
                return this._mapper.Map<IParameterContentViewModel>(model);
            }
        }

        /// <summary>
        /// Gets a <see cref="FlowCollection"/>
        /// </summary>
        public FlowCollection FlowItems => this._coordinator.FlowItems;

        /// <summary>
        /// The coordinator on property changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The property changed event args</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof(FlowItems) gives "FlowItems". This works because this class's property has
            // the same name as the coordinator's, so one name serves for both the event filter and
            // the notification raised.
            if (object.Equals(e.PropertyName, nameof(FlowItems)))
            {
                this.RaisePropertyChanged(nameof(this.FlowItems));
            }

            // A message box is shown only when ErrorMessage is not the empty string. Setting it
            // back to empty clears the error without a dialog. A null ErrorMessage still passes
            // this check.
            if (object.Equals(e.PropertyName, nameof(this._coordinator.ErrorMessage)) && this._coordinator.ErrorMessage != string.Empty)
            {
                // MessageBox.Show blocks until the user closes the dialog, so the coordinator's
                // event handler does not return until then.
                MessageBox.Show(
                    this._coordinator.ErrorMessage,
                    Resources.AoiView_Documentation_Tooltip,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
