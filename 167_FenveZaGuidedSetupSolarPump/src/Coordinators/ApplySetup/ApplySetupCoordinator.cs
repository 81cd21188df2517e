/*
 * Handles the final setup step: committing the cached page choices to the drive, saving them, and
 * deploying the solar pump user program that fits the connected product. If StartOnlineProcess has
 * to request a connection, the online-state handler wired in the constructor runs the deployment
 * once the device is online; _onlineRequested carries that pending request. Deployment saves,
 * waits, picks a program file by product and firmware, and runs the deploy command. It then resets
 * and reconnects the device when the command reports an IsExecuting change. For three Commander
 * products, AutoTuneEvent can tie output enable to the autotune value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Coordinators.Shared;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Controls;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Fields;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using ApplySetupField = FenveZa.GuidedSetup.SolarPump.Fields.ApplySetupFields.ApplySetupField;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators.ApplySetup
{
    /// <summary>
    /// Allows the configuration settings used during the guided setup be applied to the drive and saved in a file, if desired.
    /// </summary>
    public sealed partial class ApplySetupCoordinator : CoordinatorBase, IApplySetupWithDocumentationFeedbackCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly IDocumentationService _documentationService;
        private readonly IMonitoredParameterRepository _monitoredParameterRepository;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        /// <summary>
        /// Set from GoOnline's result in StartOnlineProcess and cleared right after the deployment
        /// it triggers, so a later online transition does not deploy again.
        /// </summary>
        private bool _onlineRequested;

        /// <summary>
        /// Read by AutoTuneEvent to decide whether the autotune handler is attached or detached.
        /// </summary>
        private bool _autotuneIsVisible;
        /// <summary>
        /// Looked up once in the constructor; AutoTuneEvent checks it for null before use.
        /// </summary>
        private readonly IParameter _autotuneParameter;

        private readonly ISolarPumpConfiguration _pumpConfiguration;

        public ApplySetupCoordinator(IConnectDevice connectDevice, ICommandAutoFactory commandAutoFactory, IApplySetupCoordinatorHelper applySetupCoordinatorHelper, IParameterModelFactory parameterModelFactory, IConnectCommandManager connectCommandManager, IDocumentationService documentationService, IMonitoredParameterRepository monitoredParameterRepository, ISolarPumpConfiguration pumpConfiguration, ICachedParameterRepository cachedParameterRepository)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _coordinatorHelper = applySetupCoordinatorHelper;
            _parameterModelFactory = parameterModelFactory;
            _connectCommandManager = connectCommandManager;
            _documentationService = documentationService;
            _monitoredParameterRepository = monitoredParameterRepository;
            _pumpConfiguration = pumpConfiguration;

            // Removing before adding keeps at most one subscription of this handler on the device.
            _connectDevice.OnlineStateChanged -= OnlineConnectionStateOnPropertyChanged;
            _connectDevice.OnlineStateChanged += OnlineConnectionStateOnPropertyChanged;

            _autotuneParameter = _monitoredParameterRepository.Parameter(ApplySetupField.AutoTune);

            // Runs last, after every field including _autotuneParameter has been assigned.
            Initialize();
        }

        private void AutoTuneEvent()
        {
            var productToTurnOffOutput = new[] { Product.Commander_C300PM, Product.Commander_C200, Product.Commander_C300 };

            // Only C300PM, C200 and C300 Commander drives get the handler. For other products, or
            // with no autotune parameter, nothing is attached or detached; removing before adding
            // avoids a double subscription on repeated calls.
            if ((_autotuneParameter != null) && _connectDevice.Classifier.IsOneOf(productToTurnOffOutput))
            {
                if (_autotuneIsVisible)
                {
                    _autotuneParameter.PropertyChanged -= AutotuneParameterOnPropertyChanged;
                    _autotuneParameter.PropertyChanged += AutotuneParameterOnPropertyChanged;
                }
                else
                {
                    _autotuneParameter.PropertyChanged -= AutotuneParameterOnPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Runs on any property change of the autotune parameter and reads its current value. Above
        /// 0 writes 0 to OupEnable and below 1 writes 1, so 2 gives 0 and 0 gives 1; for whole
        /// numbers the two tests never both hold.
        /// </summary>
        private void AutotuneParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_monitoredParameterRepository.Parameter(ApplySetupField.AutoTune).GetValue().AsInt > 0)
            {
                _monitoredParameterRepository.Parameter(ApplySetupField.OupEnable).SetValue(decimal.Zero);
            }

            if (_monitoredParameterRepository.Parameter(ApplySetupField.AutoTune).GetValue().AsInt < 1)
            {
                _monitoredParameterRepository.Parameter(ApplySetupField.OupEnable).SetValue(decimal.One);
            }
        }

        private void OnlineConnectionStateOnPropertyChanged(object sender, EventArgs e)
        {
            // Needs both a pending request and an online device. The flag is cleared once
            // DownloadSoftwareToDrive returns, so the reconnect that deployment later performs
            // finds it false.
            if (_onlineRequested && sender is IConnectDevice device && device.IsOnline)
            {
                DownloadSoftwareToDrive();
                _onlineRequested = false;
            }
        }

        /// <summary>
        /// Public read, private set; ControlModeParamOnPropertyChanged raises the change
        /// notification for it after Initialize.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }

        private void DownloadParametersToDrive()
        {
            // The pages' choices are held in the view's cached parameters until committed to the project drive.
            _cachedParameterRepository.CommitAllParameters();
            // If no command of that name exists, the download is skipped but Save still runs.
            var downloadEepromValuesToDrive = _connectCommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand");

            downloadEepromValuesToDrive?.Execute(_connectDevice.UnderlyingDevice);

            Save();
        }

        private void ExitDemoMode()
        {
            // Leaves demo mode and rebuilds through Initialize so the flow is set up for the new
            // mode.
            _pumpConfiguration.CurrentDemoMode = DemoModeType.NotDemoMode;
            Initialize();
        }

        private void StartOnlineProcess()
        {
            if (_connectDevice.IsOnline)
            {
                DownloadSoftwareToDrive();
                return;
            }

            // When already online, deployment happens at once. Otherwise GoOnline's result becomes
            // the pending request, and a false result means the online-state handler will not
            // deploy.
            var deviceConfigurationOnTheDrive = _connectDevice.GoOnline(OnlineMismatchAction.WarnUser, false);

            _onlineRequested = deviceConfigurationOnTheDrive;
        }

        /// <summary>
        /// Called at the end of DownloadParametersToDrive and at the start of
        /// DownloadSoftwareToDrive; both writes go straight to the underlying device.
        /// </summary>
        private void Save()
        {
            _connectDevice.UnderlyingDevice.Parameter(1, 0).SetValue(new decimal(1001)); // Save as User Save
            _connectDevice.UnderlyingDevice.Parameter(10, 38).SetValue(new decimal(100)); // Save and reset;
        }

        private void DownloadSoftwareToDrive()
        {
            Save();
            // Blocks the calling thread for 2000 ms between the save writes and the program
            // deployment.
            Thread.Sleep(2000);

            // An empty pair means no matching product; only Value is tested later.
            var product = new KeyValuePair<IDevice, string>(null, null);

            if (_connectDevice.Classifier.IsOneOf(Product.Unidrive_M700, Product.Unidrive_M701, Product.Unidrive_M702))
            {
                product = new KeyValuePair<IDevice, string>(_connectDevice.UnderlyingDevice, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Unidrive M\UnidriveM_SolarPumpSolution.hwv2app"));
            }
            else if (_connectDevice.Classifier.IsOneOf(Product.Commander_C200, Product.Commander_C300))
            {
                // If UnderlyingDevice is null, the lifted comparison is false and the V1 file is
                // chosen. A version of 1110000 or more selects the newer file.
                if (_connectDevice.UnderlyingDevice?.FirmwareVersion >= 1110000)
                {
                    product = new KeyValuePair<IDevice, string>(_connectDevice.UnderlyingDevice, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\CommanderC200_C300_SolarPumpSolution.app"));
                }
                else
                {
                    product = new KeyValuePair<IDevice, string>(_connectDevice.UnderlyingDevice, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\Commander_C200_C300_V1_SolarPumpSolution.app"));
                }
            }
            else if (_connectDevice.Classifier.IsOneOf(Product.Commander_C300PM))
            {
                product = new KeyValuePair<IDevice, string>(_connectDevice.UnderlyingDevice, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\CommanderC300PM_SolarPumpSolution.app"));
            }

            // Products outside these branches keep a null Value, so nothing is deployed.
            if (product.Value != null)
            {
                var userProgramDeploymentCommand = _connectCommandManager.GetCommandByName("DeployUserProgramCommand");

                userProgramDeploymentCommand?.Execute(product);

                // The handler is attached after Execute, so only IsExecuting changes raised after
                // this point reach it.
                if (userProgramDeploymentCommand is INotifyPropertyChanged { } propertyChangedSource)
                {
                    propertyChangedSource.PropertyChanged += (_, args) =>
                    {
                        // Any IsExecuting change, whatever its new value, resets the device, takes
                        // it offline with Offline_Preserve and goes online again.
                        if (args.PropertyName == "IsExecuting")
                        {
                            _connectDevice.Reset();

                            _connectDevice.GoOffline(OfflineAction.Offline_Preserve);
                            _connectDevice.GoOnline(OnlineMismatchAction.WarnUser, false);
                        }
                    };
                }
            }
        }

        private void LoadDocumentation()
        {
            // The path from TryLoadPath goes into ErrorMessage whether or not the load succeeded,
            // and the notification lets the view refresh.
            _documentationService.TryLoadPath(out string path);
            ErrorMessage = path;
            RaisePropertyChanged(nameof(ErrorMessage));
        }

        public string ErrorMessage { get; private set; }

        private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of Value rebuild the flow, and the FlowItems notification follows
            // Initialize so the view reads the rebuilt collection.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                Initialize();
                RaisePropertyChanged(nameof(FlowItems));
            }
        }
    }
}
