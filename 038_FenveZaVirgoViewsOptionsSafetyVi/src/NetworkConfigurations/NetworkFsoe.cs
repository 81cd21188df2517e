/*
 * Configures an FSoE network. Initialise creates the slave-address, module-ID and ignore-signature
 * parameters. It then selects the entry in a fixed table of IO configurations whose value matches
 * the module ID, falling back to the entry with value 0. Choosing a configuration writes its value
 * to the module-ID parameter and raises the IO-configuration event, while slave-address and
 * ignore-signature changes raise ValidationPropertiesChanged. PreDownloadTasks enables the black
 * channel on an online fieldbus module whose state reads zero or less, then resets the module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    public class NetworkFsoe : NetworkBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Used only when NetStatus equals EoEStatusRun; otherwise the reset is requested with a
        /// delay of 0.
        /// </summary>
        private uint ResetCommsDelay = 16500;

        /// <summary>
        /// The NetStatus value that selects the longer reset delay in PreDownloadTasks.
        /// </summary>
        private const int EoEStatusRun = 5;

        private int _inputConfiguration;
        private int _outputConfiguration;
        private ISafetyParameter _moduleIdParameter;
        private FsoeInputOutputConfig _selectedInputOutputConfigurationConfig;

        /// <summary>
        /// Set in Initialise to whether the factory returned an ignore-signature parameter.
        /// </summary>
        public bool IgnoreSigParamVisible { get; private set; }

        public NetworkFsoe() : base(NetworkType.FSoE)
        {
            // The table is built in the constructor so that Initialise can search it.
            InputOutputConfigurations = CreateInputOutputConfigs();
        }

        public ISafetyParameter SlaveAddressParameter { get; private set; }
        public ISafetyParameter IgnoreSignatureParameter { get; private set; }
        public FsoeInputOutputConfig[] InputOutputConfigurations { get; }

        public FsoeInputOutputConfig SelectedInputOutputConfiguration
        {
            get => _selectedInputOutputConfigurationConfig;
            set
            {
                // Setting null still raises both events but leaves the module-ID parameter
                // unchanged.
                if (_selectedInputOutputConfigurationConfig != value)
                {
                    _selectedInputOutputConfigurationConfig = value;
                    RaisePropertyChanged(nameof(SelectedInputOutputConfiguration));
                    if (value != null)
                    {
                        _moduleIdParameter.Value = new PValue(value.Value);
                    }
                    RaiseIoConfigurationChangedEvent();
                }
            }
        }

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

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            SlaveAddressParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("FsoeSlaveAddress", this, true);
            // This must be created before SelectedInputOutputConfiguration is assigned, because
            // the setter writes to it for any non-null value.
            _moduleIdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("FsoeModuleId", this, true);
            IgnoreSignatureParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("FsoeSignatureIgnore", this, true);
            // A match writes the same value back to the module-ID parameter through the setter.
            SelectedInputOutputConfiguration = InputOutputConfigurations.FirstOrDefault(c => c.Value == _moduleIdParameter.Value.AsInt);

            if (SelectedInputOutputConfiguration == null)
            {
                Logger.Warn($"Failed to find matching configuration for parameter 'FsoeModuleId' value {_moduleIdParameter.Value.AsInt}");
                // The table's first entry has value 0, so this fallback finds it.
                SelectedInputOutputConfiguration = InputOutputConfigurations.FirstOrDefault(c => c.Value == 0);
            }

            if (SlaveAddressParameter != null)
            {
                // Unsubscribing first keeps a single handler attached if Initialise runs again
                // with the same parameter instance.
                SlaveAddressParameter.ParameterValueChanged -= OnSlaveAddressParameter_ParameterValueChanged;
                SlaveAddressParameter.ParameterValueChanged += OnSlaveAddressParameter_ParameterValueChanged;
            }

            IgnoreSigParamVisible = IgnoreSignatureParameter != null;

            if (IgnoreSigParamVisible)
            {
                IgnoreSignatureParameter.ParameterValueChanged -= OnIgnoreSigParameter_ParameterValueChanged;
                IgnoreSignatureParameter.ParameterValueChanged += OnIgnoreSigParameter_ParameterValueChanged;
            }


            // Only the slave address and ignore-signature parameters are listed; the module ID is
            // edited through SelectedInputOutputConfiguration.
            Properties.Clear();
            Properties.Add(SlaveAddressParameter);
            Properties.Add(IgnoreSignatureParameter);
        }

        internal override ValidationCode Validate()
        {
            return ValidationCode.Success;
        }

        internal override bool PreDownloadTasks(ConfigurationAndCheckInfo info)
        {
            Logger.Debug("FSoE Pre-download Configuration");
            info.CurrentAction = SR.NetworkPreDownload_ConfiguringCommunications;

            var device = _mainViewModel.ParentDrive;

            if (device == null) { info.CurrentAction = String.Empty; return true; }

            var module = FieldbusModule;
            if (module == null)
            {
                info.AddError(SR.NetworkType_FSoE, SR.NetworkPreDownload_NoSuitableComms);
                return false;
            }

            if (device.IsOnline)
            {
                var setupMenu = module.Menu("SETUP");
                var cfgMenu = module.Menu("STATUS_AND_CONFIG");
                var eoeStatusMenu = module.Menu("EOE_STATUS");
                var bitEnable = setupMenu?.Parameter("FsoeBlackChannelEnable");
                var bitState = cfgMenu?.Parameter("FsoeBlackChannelState");
                var commsState = eoeStatusMenu?.Parameter("NetStatus");

                // Unlike the CIP path, any missing parameter here is an error and stops the
                // download by returning false.
                if (new[] { bitEnable, bitState, commsState }.Any(par => par == null))
                {
                    info.AddError(SR.NetworkType_FSoE, SR.NetworkPreDownload_CannotEnableBlackChannel);
                    Logger.Warn("Can't find parameter for enabling black channel communications.");
                    return false;
                }
                // A state above 0 is left alone, with no write, no save and no reset.
                if (bitState.GetValue().AsInt <= 0)
                {
                    bitEnable.SetValue(new PValue(1));
                    device.SaveToValueProvider(true);
                    // For example, a NetStatus of 5 gives a delay of 16500, while 3 gives 0.
                    var resetDelay = commsState.GetValue().AsInt == EoEStatusRun ? ResetCommsDelay : 0;
                    ResetCommsModule(resetDelay);
                }
            }
            else
            {
                // Offline records an error but still returns true.
                info.AddError(SR.NetworkType_FSoE, SR.NetworkPreDownload_DeviceOfflineCannotConfigure);
            }
            info.CurrentAction = String.Empty;
            return true;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (SlaveAddressParameter != null)
            {
                SlaveAddressParameter.ParameterValueChanged -= OnSlaveAddressParameter_ParameterValueChanged;
            }
        }

        /// <summary>
        /// Nine entries, with value 0 first; Initialise matches them against the module-ID
        /// parameter by Value.
        /// </summary>
        private FsoeInputOutputConfig[] CreateInputOutputConfigs() => new List<FsoeInputOutputConfig>()
        {
            new FsoeInputOutputConfig(0),
            new FsoeInputOutputConfig(257),
            new FsoeInputOutputConfig(514),
            new FsoeInputOutputConfig(1028),
            new FsoeInputOutputConfig(5140),
            new FsoeInputOutputConfig(9252),
            new FsoeInputOutputConfig(13364),
            new FsoeInputOutputConfig(17476),
            new FsoeInputOutputConfig(546)
        }.ToArray();

        private void OnSlaveAddressParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Both parameter handlers only forward the change as ValidationPropertiesChanged.
            RaiseValidationPropertiesChanged();
        }

        private void OnIgnoreSigParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }
    }
}
