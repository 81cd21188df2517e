/*
 * Defines the read-only state a view binds to for one encoder: its drive port order, display name
 * and visibility, plus a parameter content view model for each setup section. Optional sections
 * (linear feedback, analogue thermistor, homing freeze) each have a separate applicability flag.
 * Auto-configuration and homing freeze have their own control view model types.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder
{
    /// <summary>
    /// Through INotifyPropertyChanged, implementers can raise change events when these get-only
    /// values change, so bound views refresh.
    /// </summary>
    public interface IEncoderViewModel : INotifyPropertyChanged
    {
        IContextHelpService ContextHelpService { get; }

        EncoderDrivePortOrder EncoderDrivePortOrder { get; }

        string FullName { get; }

        bool IsVisible { get; }

        IParameterContentViewModel EncoderTypeContentViewModel { get; }

        IParameterContentViewModel AmcSetupContentViewModel { get; }

        IParameterContentViewModel ThermistorSetupContentViewModel { get; }

        IParameterContentViewModel AnalogueThermistorSetupContentViewModel { get; }

        IParameterContentViewModel AdvancedSetupContentViewModel { get; }

        IParameterContentViewModel EncoderSetupContentViewModel { get; }

        IParameterContentViewModel LinearFeedbackContentViewModel { get; }

        /// <summary>
        /// Only a flag: the interface does not link it to LinearFeedbackContentViewModel, so
        /// implementers decide how the two relate.
        /// </summary>
        bool LinearFeedbackConfigurationApplicable { get; }

        bool AnalogueThermistorConfigurationApplicable { get; }

        IEncoderAutoConfigurationControlViewModel AutoConfigurationControlViewModel { get; }

        IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel { get; }

        bool HomingFreezeConfigurationApplicable { get; }
    }
}
