/*
 * PROFIsafe network configuration that holds InputConfiguration and OutputConfiguration in plain
 * fields and creates no safety parameters of its own.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    public class NetworkProfiSafe : NetworkBase
    {
        private int _inputConfiguration;
        private int _outputConfiguration;

        public NetworkProfiSafe()
            : base(NetworkType.ProfiSafe)
        {

        }

        /// <summary>
        /// The setter raises the IO-configuration event only when the stored value actually
        /// changes.
        /// </summary>
        public override int InputConfiguration
        {
            get => _inputConfiguration;
            set
            {
                if (_inputConfiguration != value)
                {
                    _inputConfiguration = value;
                    RaiseIoConfigurationChangedEvent();
                }
            }
        }

        public override int OutputConfiguration
        {
            get => _outputConfiguration;
            set
            {
                if (_outputConfiguration != value)
                {
                    _outputConfiguration = value;
                    RaiseIoConfigurationChangedEvent();
                }
            }
        }

        /// <summary>
        /// Properties is emptied after base initialisation, so this network shows no parameters.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            Properties.Clear();
        }

        /// <summary>
        /// No PROFIsafe-specific checks are made, so validation always succeeds.
        /// </summary>
        internal override ValidationCode Validate()
        {
            return ValidationCode.Success;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
