/*
 * Tracks three feedback facts for the axis: whether the setup is the basic closed loop, whether
 * the feedback is linear, and whether a second encoder is used. Linearity lives in the drive's P1
 * linear feedback parameter, which is read and written directly; a change of that parameter is
 * re-raised as IsLinear. The dual encoder flag is cached in a field and mirrored in a device
 * setting.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.FeedbackService
{
    using System.ComponentModel;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
    using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
    using FenveZa.GuidedSetup.Shared.Fields.Encoder;
    using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
    using FenveZa.Parameters;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

    /// <summary>
    /// RPM control is the basic closed loop setup (one encoder); other control types may use a
    /// second encoder, kept as a device setting. Linear follows the drive's P1 linear feedback.
    /// </summary>
    public sealed class FeedbackCoreService : BindableBase, IFeedbackCoreService
    {
        private const string SettingNameIsDualLoopEnabled = "RENLEZA.Aoi.ViewModels.EncoderSetupViewModel.SettingNameIsDualLoopEnabled";

        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameter _isLinearParameter;
        private bool _isDualEncoder;

        public FeedbackCoreService(IAxisConfiguration axisConfiguration, ICachedParameterRepository cachedParameterRepository, ISettingsProvider settingsProvider)
        {
            _axisConfiguration = axisConfiguration;
            _settingsProvider = settingsProvider;
            // The stored setting is consulted only when the control type is not RPM shaft control,
            // so the basic setup always starts as single encoder. The control type is checked only
            // here, at construction.
            _isDualEncoder = !IsBasicClosedLoopSetup && settingsProvider.ReadDeviceSetting(SettingNameIsDualLoopEnabled, false);
            _isLinearParameter = cachedParameterRepository.Parameter(EncoderViewLinearFeedbackField.P1LinearFeedback);
            if (_isLinearParameter != null)
            {
                // Without the parameter, IsLinear reads false and writes to it do nothing.
                _isLinearParameter.PropertyChanged += (sender, e) => RaisePropertyChanged(nameof(IsLinear));
            }
        }

        public bool IsBasicClosedLoopSetup => _axisConfiguration.CurrentControlType == ControlType.RpmShaftControl;

        public bool IsLinear
        {
            get => _isLinearParameter?.Value.AsInt == 1;
            set => _isLinearParameter?.SetValue(value);
        }

        public bool IsDualEncoder
        {
            get => _isDualEncoder;
            set
            {
                // The setting is written only when it differs from the stored value, which avoids
                // a device write when nothing changes. The field is updated either way.
                if (_settingsProvider.ReadDeviceSetting(SettingNameIsDualLoopEnabled, false) != value)
                {
                    _settingsProvider.WriteDeviceSetting(SettingNameIsDualLoopEnabled, value.ToString());
                }

                SetProperty(ref _isDualEncoder, value);
            }
        }
    }
}
