/*
 * Builds the parameter and IO models for the solar pump cascade setup pages and keeps two
 * dependent properties in step with the configured pump control type. A local copy of that type is
 * refreshed from the configuration's change event, which then re-announces the leader flag and the
 * disabled message. The leader IO and monitoring models are rebuilt on every read and switch to an
 * alternative field set when the device classifier is one of 5, 1 or 2 and the DriveMode parameter
 * reads 1. The wake and sleep models are built once and reused. A device online-state change
 * re-announces the monitoring models so bindings rebuild them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Fields.Cascade;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public sealed class CascadeCoordinator : CoordinatorBase, ICascadeCoordinator
    {
        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly ISolarPumpConfiguration _configuration;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Filled on the first read of CascadeAssistWakeAndSleepContentModels and then kept for the
        /// coordinator's lifetime.
        /// </summary>
        private IEnumerable<IParameterModel> _cascadeAssistWakeAndSleepContentModels;
        /// <summary>
        /// Copy of the configuration's control type, read by LeaderItemsApplicable and
        /// CascadeDisabledErrorMessage.
        /// </summary>
        private SolarPumpControlType _pumpControlType;

        #region Constructor
        public CascadeCoordinator(IParameterModelFactory2 parameterModelFactory,
                                    IIoParameterModelFactory ioParameterModelFactory,
                                    IOptionModuleService optionModuleService,
                                    ISolarPumpConfiguration configuration,
                                    IConnectDevice connectDevice)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _configuration = configuration;
            _connectDevice = connectDevice;
            // Seeded here so both dependent properties are correct before the configuration raises
            // any change.
            _pumpControlType = configuration.CurrentSolarPumpControlType;
            // Removing before adding keeps this handler from being attached twice.
            configuration.PropertyChanged -= PumpControlTypeOnPropertyChanged;
            configuration.PropertyChanged += PumpControlTypeOnPropertyChanged;
            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;

        }

        private void PumpControlTypeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other configuration properties are ignored; only a control type change
            // updates the copy and notifies.
            if (e.PropertyName == nameof(_configuration.CurrentSolarPumpControlType))
            {
                _pumpControlType = _configuration.CurrentSolarPumpControlType;
                RaisePropertyChanged(nameof(LeaderItemsApplicable));
                RaisePropertyChanged(nameof(CascadeDisabledErrorMessage));
            }
        }

        public bool LeaderItemsApplicable => _pumpControlType == SolarPumpControlType.CascadeLeader;

        public string CascadeDisabledErrorMessage
        {
            get
            {
                // Only SinglePump yields a message; every other type, CascadeLeader included, gets
                // an empty string.
                switch (_pumpControlType)
                {
                    default:
                        return string.Empty;

                    case SolarPumpControlType.SinglePump:
                        return Resources.PumpControlSinglePumpSelected;
                }
            }
        }

        /// <summary>
        /// CascadeLeader
        /// </summary>
        public IEnumerable<IIoParameterModel> CascadeLeaderControlIOContentModels
        {
            get
            {
                var modes = new int[] { 5, 1, 2 };
                // DriveMode is read live on each get, so the choice below follows the device's
                // current value.
                int drive = _connectDevice.UnderlyingDevice.Parameter("DriveMode").Value.AsInt;
                var model = _ioParameterModelFactory.Build<CascadeLeaderIOField>(
                    IoDirection.Output, IoType.Analog).FirstOrDefault();
                // Example: classifier 2 with DriveMode 1 swaps in the OL_GT8 field, while
                // classifier 2 with DriveMode 0, or classifier 3 with DriveMode 1, keeps the
                // default field.
                if (_connectDevice.Classifier.IsOneOf(modes) && drive == 1)
                {
                    model = _ioParameterModelFactory.Build<CascadeLeaderIOFieldOL_GT8>(
                    IoDirection.Output, IoType.Analog).FirstOrDefault();
                }

                // Yields at most one model, or an empty sequence when the factory produced none.
                return model == null ? Enumerable.Empty<IIoParameterModel>() : new[] { model };
            }
        }

        /// <summary>
        /// CascadeFollower
        /// </summary>
        public IEnumerable<IIoParameterModel> CascadeAssistControlIOContentModels
        {
            get
            {
                var model = _ioParameterModelFactory.Build<CascadeAssistIOField>(
                    IoDirection.Input, IoType.Analog).FirstOrDefault();
                if (model == null)
                    return Enumerable.Empty<IIoParameterModel>();
                // The caption is set only after the empty case has returned, so a null model is
                // never touched.
                model.TargetParameter.Caption = "Auto Analog Reference";

                return new[] { model };
            }
        }

        /// <summary>
        /// Materialised with ToList so repeated reads return the same model instances and the
        /// factory runs only once.
        /// </summary>
        public IEnumerable<IParameterModel> CascadeAssistWakeAndSleepContentModels => _cascadeAssistWakeAndSleepContentModels
            ?? (_cascadeAssistWakeAndSleepContentModels = _parameterModelFactory.Build<CascadeAssistWakeAndSleepField>().ToList());

        public IEnumerable<IParameterModel> CascadeMonitoringContentModels
        {
            get
            {
                // Same selection rule as the leader IO models: classifier 5, 1 or 2 together with
                // DriveMode 1 swaps in the OL_GT8 monitoring fields.
                var modes = new int[] { 5, 1, 2 };
                var drive = _connectDevice.UnderlyingDevice.Parameter("DriveMode").Value.AsInt;
                List<IParameterModel> parameterModels = _parameterModelFactory.BuildMonitored<CascadeMonitoringField>().ToList();
                if (_connectDevice.Classifier.IsOneOf(modes) && drive == 1)
                {
                    parameterModels = _parameterModelFactory.BuildMonitored<CascadeMonitoringFieldOL_GT8>().ToList();
                }
                foreach (var pm in parameterModels)
                {
                    // Every monitored model gets the Black display mode, whichever field set was
                    // chosen.
                    pm.DisplayMode = DisplayMode.Black;
                    // Leading zeros are plain decimal in C#, so this matches menu 1, parameter 22;
                    // only its caption changes.
                    if (pm.MenuNumber == 001 && pm.Number == 022)
                    {
                        pm.Caption = "Auto Analog Reference";
                    }
                    // Menu 30, parameter 3 is retyped as an enum so its raw values 0 to 7 display
                    // through the caption list below, e.g. 4 shows as "Running Auto (4)".
                    if (pm.MenuNumber == 030 && pm.Number == 003)
                    {
                        var captionList = new List<NullableKeyValuePair<long, string>>
                                {
                                     new NullableKeyValuePair<long,string>(0,"Stop (0)"),
                                     new NullableKeyValuePair<long,string>(1,"Sleeping (1)"),
                                     new NullableKeyValuePair<long,string>(2,"Waking (2)"),
                                     new NullableKeyValuePair<long,string>(3,"Pipe Fill (3)"),
                                     new NullableKeyValuePair<long,string>(4,"Running Auto (4)"),
                                     new NullableKeyValuePair<long,string>(5,"Running Manual (5)"),
                                     new NullableKeyValuePair<long,string>(6,"Pre-sleep (6)"),
                                     new NullableKeyValuePair<long,string>(7,"Cleaning (7)")

                                };
                        pm.OverrideMnemonicCaptionList(captionList);
                        pm.OverrideType(ParameterType.Enum);
                    }
                }

                // A fresh list is returned on each read; nothing here is cached.
                return parameterModels;
            }
        }

        private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
        {
            // The notification makes bindings re-read the getter, which rebuilds the models
            // against the device's current DriveMode and classifier.
            RaisePropertyChanged("CascadeMonitoringContentModels");
        }

        public void Dispose()
        {
            // Only the online-state handler is detached here.
            if (_connectDevice != null)
            {
                _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
            }
        }
        #endregion
    }
}
