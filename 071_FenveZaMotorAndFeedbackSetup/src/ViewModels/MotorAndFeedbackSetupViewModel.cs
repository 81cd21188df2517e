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
        public MotorAndFeedbackSetupViewModel(IConnectDevice device, ISettingsProvider settings, IEnumerable<IParameter> parameters, IDictionary<string, object> arguments)
            : base(device, settings, new ParameterAccessor(parameters), arguments)
        {
            AddViews();
        }

        public ExtendedMotorSetupViewModel MotorSetup { get; private set; }

        public FeedbackViewModel FeedbackSetup { get; private set; }

        protected override void AddViews()
        {
            MotorSetup = new ExtendedMotorSetupViewModel(ViewArguments);
            FeedbackSetup = new FeedbackViewModel();
            Views.Add(MotorSetup);
            Views.Add(FeedbackSetup);
        }
    }
}
