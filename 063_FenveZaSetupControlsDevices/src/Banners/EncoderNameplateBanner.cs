/*
 * A WPF notification panel that a template binds to a nameplate manager and to motor and
 * thermistor parameter providers, all held as dependency properties that default to null. Two
 * commands are created once per instance and forward to the nameplate manager. Clearing passes
 * straight through to the manager. Applying happens only when the manager currently holds a
 * nameplate. Both commands do nothing while no manager has been set, so the binding order of these
 * properties does not matter.
 */
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Nameplate;
using FenveZa.Setup.Parameters;

namespace FenveZa.Setup.Controls.Devices.Banners
{
    public class EncoderNameplateBanner : CTNotificationPanel
    {
        public static readonly DependencyProperty NameplateManagerProperty = DependencyProperty.Register(
            "NameplateManager",
            typeof(INameplateManager),
            typeof(EncoderNameplateBanner),
            new PropertyMetadata(null));

        public static readonly DependencyProperty MotorParameterProviderProperty =
            DependencyProperty.Register(
                "MotorParameterProvider",
                typeof(ITrackedParameterProvider),
                typeof(EncoderNameplateBanner),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ThermistorParameterProviderProperty =
            DependencyProperty.Register(
                "ThermistorParameterProvider",
                typeof(ITrackedParameterProvider),
                typeof(EncoderNameplateBanner),
                new PropertyMetadata(null));

        public ITrackedParameterProvider ThermistorParameterProvider
        {
            get => (ITrackedParameterProvider)GetValue(ThermistorParameterProviderProperty);
            set => SetValue(ThermistorParameterProviderProperty, value);
        }

        public ITrackedParameterProvider MotorParameterProvider
        {
            get => (ITrackedParameterProvider)GetValue(MotorParameterProviderProperty);
            set => SetValue(MotorParameterProviderProperty, value);
        }

        public INameplateManager NameplateManager
        {
            get => (INameplateManager)GetValue(NameplateManagerProperty);
            set => SetValue(NameplateManagerProperty, value);
        }

        public ICommand ApplyCommand { get; }

        public ICommand ClearNameplateCommand { get; }

        public EncoderNameplateBanner()
        {
            ApplyCommand = new DelegateCommand(OnApplyNameplate);
            ClearNameplateCommand = new DelegateCommand(OnClearNameplate);
        }

        /// <summary>
        /// Without this metadata override the control would pick up the base panel's default style
        /// instead of a theme style keyed to this type.
        /// </summary>
        static EncoderNameplateBanner() =>
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(EncoderNameplateBanner),
                new FrameworkPropertyMetadata(typeof(EncoderNameplateBanner)));

        /// <summary>
        /// With no manager bound, the command silently does nothing.
        /// </summary>
        void OnClearNameplate() => NameplateManager?.ClearNameplate();

        void OnApplyNameplate()
        {
            // Both the manager and its Nameplate must be non-null; otherwise the command does
            // nothing, so values are never applied from an empty nameplate.
            if (NameplateManager?.Nameplate != null)
            {
                NameplateManager.ApplyNameplateValues();
            }
        }
    }
}
