using System.Collections.Generic;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ViewModels;
using FenveZa.MotorAndFeedbackSetup.ViewModels;
using FenveZa.MotorSetup.ViewModels;
using FenveZa.Parameters;

namespace MotorAndFeedbackSetupView.ViewModels
{
    /// <summary>
    /// The motor and feedback page's view model: the motor setup and the feedback setup, each given the page's
    /// drive, its cached parameters and settings, and the page's lifecycle and commit calls.
    /// </summary>
    public class MotorAndFeedbackSetupViewModel : ToolViewsViewModel
    {
        /// <summary>Over the view's parameter list (the page's, or the S100 guided setup's motor page's).</summary>
        public MotorAndFeedbackSetupViewModel(IConnectDevice device, ISettingsProvider settings, IDeviceParameterAccessor parameterSource, IDictionary<string, object> arguments = null)
            : base(device, settings, parameterSource, arguments)
        {
            AddViews();
        }

        public ExtendedMotorSetupViewModel MotorSetupViewModel { get; private set; }

        public FeedbackViewModel FeedbackSetup { get; private set; }

        protected override void AddViews()
        {
            MotorSetupViewModel = new ExtendedMotorSetupViewModel(ViewArguments);
            FeedbackSetup = new FeedbackViewModel();
            Views.Add(MotorSetupViewModel);
            Views.Add(FeedbackSetup);
        }
    }
}
