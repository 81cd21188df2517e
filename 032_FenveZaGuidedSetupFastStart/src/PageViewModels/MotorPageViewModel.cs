/*
 * Backs the motor page with a title content property and an embedded motor and encoder child view.
 * The constructor asks the view service for that child view. When none comes back it logs an
 * error; otherwise it activates the view at once. Page activation and deactivation are then
 * forwarded to the child view before the base class handles them, with null checks so a failed
 * creation leaves the page usable.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.FastStart.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using NLog;
using System;
using IConnectViewService = FenveZa.GuidedSetup.Shared.GuidedSetup.IConnectViewService;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels
{
    /// <summary>
    /// Represents a Motor page view model
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"> Page view model aggregate service </param>
        /// <param name="contentService"> Motor setup content service </param>
        /// <param name="viewService"> View service </param>
        /// <param name="mapper"> Automapper </param>
        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
            IMotorSetupContentService contentService, IConnectViewService viewService, IMapper mapper) : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;

            // The second argument is passed as null. A null result is logged rather than thrown,
            // and MotorAndEncoderView then stays null for the page's lifetime.
            MotorAndEncoderView = viewService.CreateChildView<IConnectViewHost>(CommonViews.MotorAndEncoder, null);
            if (MotorAndEncoderView == null)
                Log.Error("S100 FastStart unable to create Motor & Feedback View");
            else
                MotorAndEncoderView.OnViewActivated();
        }

        /// <summary>
        /// View content
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.TitleContent;
        });

        public IConnectViewHost MotorAndEncoderView { get; }

        #region Private Helpers

        /// <summary>
        /// Maps the model returned by the accessor. TitleContentViewModel calls this on every read.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<Shared.Models.Content.IParameterContentModel> func)
        {
            var model = func.Invoke();
            var contentViewModel = _mapper.Map<IParameterContentViewModel>(model);
            return contentViewModel;
        }
        #endregion

        /// <summary>
        /// The child view is notified before the base page. The null-conditional call skips it when
        /// creation failed.
        /// </summary>
        public override void OnActivated()
        {
            MotorAndEncoderView?.OnViewActivated();
            base.OnActivated();
        }

        /// <summary>
        /// Deactivation mirrors OnActivated: the child view first, then the base page.
        /// </summary>
        public override void OnDeactivated()
        {
            MotorAndEncoderView?.OnViewDeactivated();
            base.OnDeactivated();
        }
    }
}
