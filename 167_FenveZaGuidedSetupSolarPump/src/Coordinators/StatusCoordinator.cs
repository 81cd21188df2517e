/*
 * Supplies the status page of a guided setup with eleven read-only lists of parameter models, each
 * rebuilt on every read from its field type and switched to monitoring view. Some lists come from
 * BuildMonitored and some from Build, and two of them choose an alternate field set from the
 * device classifier, with the big-display list also checking the drive mode. When the device's
 * online state changes, all eleven properties are raised so views re-read and rebuild against the
 * current device. Dispose detaches that handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Fields.Status;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators;

/// <summary>
/// NonShared creation gives each importer its own instance with its own event subscription.
/// </summary>
[Export(typeof(IStatusCoordinator))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public sealed class StatusCoordinator : CoordinatorBase, IStatusCoordinator, IDisposable
{
    private readonly IParameterModelFactory2 _parameterModelFactory;
    private readonly IConnectDevice _connectDevice;

    public StatusCoordinator(IParameterModelFactory2 parameterModelFactory, IConnectDevice connectDevice)
    {
        _parameterModelFactory = parameterModelFactory;
        _connectDevice = connectDevice;
        // Paired with the unsubscribe in Dispose.
        _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
    }

    public IEnumerable<IParameterModel> StatusBigDisplayIndicationContentModels
    {
        get
        {
            int[] productClassifications = { 5, 1, 2 };
            // Drive mode comes from the connected device's Mode value cast to int, not from a
            // named parameter read.
            var driveMode = (int)_connectDevice.Mode.Value;
            var parameterModel = _parameterModelFactory.BuildMonitored<BigDisplayField>().ToList();

            // Both conditions must hold: e.g. classifier 1 with drive mode 0 keeps the default
            // BigDisplayField list.
            if (_connectDevice.Classifier.IsOneOf(productClassifications) && driveMode == 1)
            {
                parameterModel = _parameterModelFactory.BuildMonitored<BigDisplayFieldOL_GT8>().ToList();
            }

            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
                // Parameter 30.3 is shown as an enum whose captions map raw values 0 to 7 to pump
                // states.
                if (m.MenuNumber == 30 && m.Number == 3)
                {
                    var entries = new List<NullableKeyValuePair<long, string>>
                    {
                        new(0, "Stop (0)"),
                        new(1, "Sleeping (1)"),
                        new(2, "Waking (2)"),
                        new(3, "Pipe Fill (3)"),
                        new(4, "Running Auto (4)"),
                        new(5, "Running Manual (5)"),
                        new(6, "Pre-sleep (6)"),
                        new(7, "Cleaning (7)")
                    };
                    m.OverrideMnemonicCaptionList(entries);
                    m.OverrideType(ParameterType.Enum);
                }
            }

            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> StatusCommandIndicationContentModels
    {
        get
        {
            // The default list is built first and replaced only when the classifier is 771.
            var parameterModel = _parameterModelFactory.BuildMonitored<CommandIndicationField>().ToList();
            int[] productClassifications = { 771 };
            if (_connectDevice.Classifier.IsOneOf(productClassifications))
            {
                parameterModel = _parameterModelFactory.BuildMonitored<CommandIndicationField_C300PM>().ToList();
            }
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> StatusOperationalIndicationContentModels
    {
        get
        {
            // Uses Build rather than BuildMonitored, but still forces the monitoring display mode
            // below.
            var parameterModel = _parameterModelFactory.Build<OperationalIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> StatusStoppedIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.Build<StoppedIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> StatusIODigitalIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.Build<DigitalIOIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> StatusIOAnalogIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.BuildMonitored<AnalogIOIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> PumpWordIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.BuildMonitored<PumpWordIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> PumpPIDIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.BuildMonitored<PumpPIDIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> FlowAndVolumeIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.BuildMonitored<VolumeAndFlowIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> FlowAndVolumeIndicationDigitalContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.Build<VolumeAndFlowIndicationDigitalField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> MiscellaneousFeaturesIndicationContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.Build<MiscIndicationField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }

    /// <summary>
    /// Every list getter rebuilds on read, so raising all eleven names makes the view refresh each
    /// section after the device connects or disconnects.
    /// </summary>
    private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(StatusBigDisplayIndicationContentModels));
        RaisePropertyChanged(nameof(StatusCommandIndicationContentModels));
        RaisePropertyChanged(nameof(StatusOperationalIndicationContentModels));
        RaisePropertyChanged(nameof(StatusStoppedIndicationContentModels));
        RaisePropertyChanged(nameof(StatusIODigitalIndicationContentModels));
        RaisePropertyChanged(nameof(StatusIOAnalogIndicationContentModels));
        RaisePropertyChanged(nameof(PumpWordIndicationContentModels));
        RaisePropertyChanged(nameof(PumpPIDIndicationContentModels));
        RaisePropertyChanged(nameof(FlowAndVolumeIndicationContentModels));
        RaisePropertyChanged(nameof(FlowAndVolumeIndicationDigitalContentModels));
        RaisePropertyChanged(nameof(MiscellaneousFeaturesIndicationContentModels));
    }

    public void Dispose()
    {
        // Null-checked before detaching the handler the constructor attached.
        if (_connectDevice != null) _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
    }
}
