/*
 * Configures a drive's CIP Safety network. Initialise creates six safety parameters from the main
 * view model's factory and lists them in Properties. The parameters keyed CipByteLengthIn and
 * CipByteLengthOut are mirrored into InputConfiguration and OutputConfiguration through
 * value-changed handlers, and each actual change raises the IO-configuration event. Changes to the
 * SNN and target ID values refresh the hex strings and ConfigId derived from them. Before a
 * download, PreDownloadTasks switches an online fieldbus module to the CIP protocol value and
 * resets it when that protocol is not already active. Initialise must run before the derived
 * properties are read, because they dereference the parameters it creates.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations
{
    public class NetworkCipSafety : NetworkBase
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Passed to ResetCommsModule only when the protocol selection has to be rewritten.
        /// </summary>
        private const uint ResetCommsDelay = 8000;

        // For some reason the value for the CIP Safety over EtherNetIp option is 3 not 2 as specified in the safety manual
        private static int CIPProtocolSelectorValue = 3;

        /// <summary>
        /// Backing fields mirrored from the two byte-length parameters by the value-changed
        /// handlers.
        /// </summary>
        private int _inputConfiguration;
        private int _outputConfiguration;

        public NetworkCipSafety()
            :base(NetworkType.CIPSafety)
        {

        }

        public ISafetyParameter InputConfigurationParameter { get; private set; }
        public ISafetyParameter OutputConfigurationParameter{ get; private set; }
        public ISafetyParameter TargetSnn { get; private set; }
        public ISafetyParameter OriginatorSnn { get; private set; }
        public ISafetyParameter TargetId { get; private set; }
        public ISafetyParameter OriginatorId { get; private set; }
        /// <summary>
        /// Joins the target SNN text and the target ID text with an extra underscore, using the
        /// same grouping arguments for both.
        /// </summary>
        public string ConfigId => 
            HexUtils.ToHex(TargetSnn.Value.AsULong, 48, 4, '_') 
            + "_" 
            + HexUtils.ToHex(TargetId.Value.AsULong, 32, 4, '_');

        public string TargetSnnHex
        {
            get => HexUtils.ToHex(TargetSnn.Value.AsULong, 48, 4, '_');
            // The mask clears every bit above bit 47 of whatever FromHex returns. For example,
            // 0x0001_0002_0003_0004 is stored as 0x0002_0003_0004.
            set => TargetSnn.Value = HexUtils.FromHex(value, 4, '_') & 0xffffffffffff;
        }

        public string OriginatorSnnHex
        {
            get => HexUtils.ToHex(OriginatorSnn.Value.AsULong, 48, 4, '_');
            set => OriginatorSnn.Value = HexUtils.FromHex(value, 4, '_') & 0xffffffffffff;
        }

        /// <summary>
        /// After masking to 48 bits, shifting right by 32 leaves only the top 16 bits. For example,
        /// 0x0004_0000_1234 gives 0x0004 and so returns true.
        /// </summary>
        public bool IsOriginatorIdAnIpAddress =>
            (OriginatorSnn.Value.AsULong >> 32) == 0x04;

        public override int InputConfiguration
        {
            // The setter raises the IO-configuration event only when the value actually differs.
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
            // Each handler is attached before the initial value is copied, and that copy goes
            // through the setter, so it raises the event if the value differs from the current
            // field.
            InputConfigurationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipByteLengthIn", this, true);
            InputConfigurationParameter.ParameterValueChanged += OnInputConfigurationParameterValueChanged;
            InputConfiguration = InputConfigurationParameter.Value.AsInt;
            OutputConfigurationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipByteLengthOut", this, true);
            OutputConfigurationParameter.ParameterValueChanged += OnOutputConfigurationParameterValueChanged;
            OutputConfiguration = OutputConfigurationParameter.Value.AsInt;
            TargetSnn = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipTargetSnn", this, true);
            OriginatorSnn = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipOriginatorSnn", this, true);
            TargetId = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipTargetId", this, true);
            OriginatorId = mainViewModel.ParameterFactory.GenerateSafetyParameter("CipOriginatorId", this, true);

            // Clearing first keeps entries from being duplicated if Initialise runs more than
            // once.
            Properties.Clear();
            Properties.Add(InputConfigurationParameter);
            Properties.Add(OutputConfigurationParameter);
            Properties.Add(TargetSnn);
            Properties.Add(OriginatorSnn);
            Properties.Add(TargetId);
            Properties.Add(OriginatorId);
            
            // TargetId is watched as well as the SNNs because ConfigId includes its value.
            TargetId.PropertyChanged += OnSnnChanged;
            TargetSnn.PropertyChanged += OnSnnChanged;
            OriginatorSnn.PropertyChanged += OnSnnChanged;
        }

        internal override ValidationCode Validate()
        {
            // No CIP-specific checks are made, so validation always succeeds.
            return ValidationCode.Success;
        }

        internal override bool PreDownloadTasks(ConfigurationAndCheckInfo info)
        {
            Log.Debug("CIP Safety Predownload Configuration");
            info.CurrentAction = SR.NetworkPreDownload_ConfiguringCipSafetyComms;

            var device = _mainViewModel.ParentDrive;
            // Without a parent drive there is nothing to configure, and the step counts as
            // successful.
            if (device == null)
            {
                info.CurrentAction = string.Empty;
                return true;
            }

            var module = FieldbusModule;
            // A missing fieldbus module is the only case that returns false.
            if (module == null)
            {
                info.AddError(SR.NetworkType_CipSafety, SR.NetworkPreDownload_NoSuitableComms);
                return false;
            }

            if (device.IsOnline)
            {
                // For most fieldbus modules you set the "DriveModeSelect" parameter to select the protocol,
                // However for safety modules (from before 2018) you need to select the protocol using 
                // "ProtocolModeSelect" in the "Comm Control" parameters
                var activeProtocolParam = module.Parameter("ActiveProtocolMode");
                var protocolModeParam = module.Parameter("ProtocolModeSelect");
                // Missing selector parameters produce only a warning, and the download may still
                // continue.
                if (activeProtocolParam == null || protocolModeParam == null)
                {
                    info.AddWarning(SR.NetworkType_CipSafety, SR.NetworkPreDownload_CannotSelectCipSafety);
                    Log.Warn("Can't find protocol selector parameters.");
                    info.CurrentAction = string.Empty;
                    return true;
                }


                // The active mode is compared, but the select parameter is written. The value is
                // saved before the module reset is requested.
                if (activeProtocolParam.GetValue() != CIPProtocolSelectorValue)
                {
                    protocolModeParam.SetValue(CIPProtocolSelectorValue);
                    device.SaveToValueProvider(true);
                    ResetCommsModule(ResetCommsDelay);
                }
            }
            else
            {
                // An offline device records an error, yet the method still returns true.
                info.AddError(SR.NetworkType_CipSafety, SR.NetworkPreDownload_DeviceOfflineCannotConfigure);
            }

            info.CurrentAction = string.Empty;

            return true;
        }

        public override void Dispose()
        {
            // Each handler is removed only if its parameter exists, since Dispose can run before
            // Initialise.
            base.Dispose();
            if (InputConfigurationParameter != null)
            {
                InputConfigurationParameter.ParameterValueChanged -= OnInputConfigurationParameterValueChanged;
            }
            if (OutputConfigurationParameter != null)
            {
                OutputConfigurationParameter.ParameterValueChanged -= OnOutputConfigurationParameterValueChanged;
            }
            if (TargetId != null)
            {
                TargetId.PropertyChanged -= OnSnnChanged;
            }
            if (TargetSnn != null)
            {
                TargetSnn.PropertyChanged -= OnSnnChanged;
            }
            if (OriginatorSnn != null)
            {
                OriginatorSnn.PropertyChanged -= OnSnnChanged;
            }
        }

        private void OnInputConfigurationParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Keeps InputConfiguration in step with the parameter; the property setter decides
            // whether the event fires.
            PValue p = e.NewValue;
            InputConfiguration = p.AsInt;
        }

        private void OnOutputConfigurationParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            PValue p = e.NewValue;
            OutputConfiguration = p.AsInt;
        }

        private void OnSnnChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value matter; any other property change on these parameters is
            // ignored.
            if (e.PropertyName == nameof(ISafetyParameter.Value))
            {
                RaisePropertyChanged(nameof(OriginatorSnnHex));
                RaisePropertyChanged(nameof(TargetSnnHex));
                RaisePropertyChanged(nameof(ConfigId));
                RaisePropertyChanged(nameof(IsOriginatorIdAnIpAddress));
            }
        }

    }
}
