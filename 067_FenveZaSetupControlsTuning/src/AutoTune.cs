/*
 * Runs a drive auto-tune through an IAutoTuneProxy and keeps the parameter values the tune
 * produces. PerformTune stores the proxy and checks that it handles the autotune event. It then
 * runs InternalPerformAutoTune on a worker thread inside a telemetry action, with
 * AutoTuneInProgress set around the call. InternalPerformAutoTune takes the proxy through a fixed
 * sequence: check communications and health, take control, optionally override the reference
 * selectors for load tests, start the tune and wait for it, release control, then restore settings
 * and switch autotune off. Most steps share one OK flag passed by reference, and Cancel is
 * forwarded to the proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Common;
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tuning;
using FenveZa.Parameters;
using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Tuning
{
    /// <summary>
    /// Controller class for the Auto-Tuning Task
    /// </summary>
    public class AutoTune
    {
        /// <summary>
        /// Set by each PerformTune call. Cancel forwards to it only once it is set, so setting
        /// Cancel before the first tune changes only the local flag.
        /// </summary>
        private IAutoTuneProxy _autotuneDriveProxy;
        private const int MechanicalTestLoadMinimum = 4;

        #region Properites

        /// <summary>
        /// Gets or sets a value indicating whether Auto-tuning is in progress
        /// </summary>
        public bool AutoTuneInProgress { get; set; }

        /// <summary>
        /// Enumerates the parameters read after the autotune is complete.
        /// </summary>
        public IEnumerable<ParameterNumberAndValue> AutoTunedValues
        {
            get;
            private set;
        }

        private bool _cancel;

        public bool Cancel
        {
            get { return _cancel; }
            // Cancel passes the value on to the current proxy, so the proxy sees cancellation
            // while it is running its own waits.
            set
            {
                _cancel = value;
                if (_autotuneDriveProxy != null)
                {
                    _autotuneDriveProxy.Cancelled = value;
                }
            }
        }

        #endregion Properites

        #region Public Methods

        /// <summary>
        /// Performs a tuning cycle
        /// </summary>
        public async Task<bool> PerformTune(IAutoTuneProxy autotuneProxy, T_AUTOTUNE tuningTest, bool runForwards, bool useReference, bool motorFreeToRun, bool runPermit)
        {
            // The proxy is stored before the null check, so a null argument replaces any proxy
            // from an earlier call.
            _autotuneDriveProxy = autotuneProxy;
            bool OK = false;
            // A null proxy makes the method return false without running a tune.
            if (autotuneProxy == null)
            {
                _autotuneDriveProxy?.SendStatus(T_AUTOTUNE_STATUS.Failed);
            }
            else
            {
                // If the proxy does not handle the autotune event, no tune runs and the method
                // returns false.
                if (_autotuneDriveProxy.AutoTuneEventHandled())
                {
                    AutoTunedValues = new List<ParameterNumberAndValue>();
                    // The caller's context is captured here and installed on the pool thread, so
                    // code run during the tune that uses SynchronizationContext.Current reaches
                    // the caller's context.
                    var context = SynchronizationContext.Current;
                    // OK is assigned inside the lambda and read after the await, so the result
                    // reflects the finished tune.
                    await Task.Run(() =>
                    {
                        using (var schem = TelemetryProvider.StartChildAction("Autotuning", "device-tuning-autotune"))
                        {
                            schem.AddInfo("tuningTest", tuningTest);
                            schem.AddInfo("runForwards", runForwards);
                            schem.AddInfo("motorFreeToRun", motorFreeToRun);
                            schem.AddInfo("runPermit", runPermit);

                            SynchronizationContext.SetSynchronizationContext(context);
                            AutoTuneInProgress = true;
                            OK = InternalPerformAutoTune(tuningTest, runForwards, useReference, motorFreeToRun, runPermit);
                            // Tuned values go to telemetry only when the tune succeeded, each
                            // keyed by menu and parameter, for example "M3.P10".
                            if (OK && AutoTunedValues != null)
                            {
                                foreach (var p in AutoTunedValues)
                                {
                                    schem.AddInfo($"M{p.Id.Menu}.P{p.Id.Parameter}", p.Value.Value);
                                }
                            }
                            AutoTuneInProgress = false;
                        }
                    });
                    return OK;
                }
            }
            return OK;
        }

        /// <summary>
        /// Determines which auto tune to perform
        /// </summary>
        public T_AUTOTUNE DetermineBestAutotuneType(IDriveProxy drive)
        {
            // The helper's result is cast to T_AUTOTUNE.
            return (T_AUTOTUNE)AutotuneDriveProxyEx.DetermineBestAutotuneType(drive);
        }

        public T_AUTOTUNE DetermineBestInertiaAutotuneType(IDriveProxy drive)
        {
            return (T_AUTOTUNE)AutotuneDriveProxyEx.DetermineBestInertiaTuneType(drive);
        }

        #endregion Public Methods

        #region Private Methods

        private bool InternalPerformAutoTune(T_AUTOTUNE tuningTest, bool runForwards, bool useReference, bool motorFreeToRun, bool runPermit)
        {
            IConnection connection = null;
            List<PValue> originalSelectors = null;
            List<IParameter> selectors = null;
            bool OK = true;
            bool timeout = false;
            bool inertiaTuning = false;

            // When the value provider is a connection, its status changes are watched so that a
            // reconnect can report Cancelling. The handler is removed before the method returns.
            if (_autotuneDriveProxy._driveProxy.BaseDevice.ValueProvider is IConnection)
            {
                connection = _autotuneDriveProxy._driveProxy.BaseDevice.ValueProvider as IConnection;
                if (connection != null)
                {
                    connection.StatusChanged += Connection_StatusChanged;
                }
            }

            //Check that we have communications and no disabling or tripping errors
            _autotuneDriveProxy.CheckDriveCommunications(ref OK);
            _autotuneDriveProxy.CheckDriveHealthy(ref OK);
            _autotuneDriveProxy.WaitForDriveInactive(ref OK);

            if (tuningTest == T_AUTOTUNE.MovementPhasing)
            {
                // The test mode argument is 0 when the motor is free to run and 1 otherwise.
                _autotuneDriveProxy.ConfigureMovementPhasingTestMode(ref OK, motorFreeToRun ? 0 : 1);
            }

            // The control word enable state is read before control is taken, so it can be restored
            // when control is relinquished.
            var controlWordEnable = _autotuneDriveProxy.GetControlWordEnable();

            _autotuneDriveProxy.GetDriveControl(OK, runPermit);

            // Cancel is checked once control is taken. Clearing OK makes later ref-OK steps see
            // failure, while control is still released and settings are still restored below.
            if (Cancel)
            {
                OK = false;
            }

            if (tuningTest == T_AUTOTUNE.MechanicalLoad || tuningTest == T_AUTOTUNE.Combined)
            {
                // Without the reference, the three selector parameters are saved and then forced
                // to fixed values. This only happens when all three exist.
                if (!useReference)
                {
                    var device = _autotuneDriveProxy._driveProxy.BaseDevice;
                    if (device != null)
                    {
                        selectors = new List<IParameter>();
                        selectors.Add(device.Parameter("ReferenceSelector"));
                        selectors.Add(device.Parameter("PresetSelector"));
                        selectors.Add(device.Parameter("PresetReference1"));

                        if (selectors.All(p => p != null))
                        {
                            originalSelectors = new List<PValue>();
                            foreach (var s in selectors)
                            {
                                originalSelectors.Add(s.Value);
                            }
                            if (selectors.Count >= 3)
                            {
                                selectors[0].Value = 3;
                                selectors[1].Value = 1;
                                selectors[2].Value = 0;
                            }
                        }
                    }
                }

                // The returned flag goes to ResetInertiaTuneSettings, so the settings are reset
                // according to what was configured here.
                inertiaTuning = _autotuneDriveProxy.ConfigureInertiaTuneSettings(ref OK);
            }

            _autotuneDriveProxy.InitiateAutoTune(ref OK, tuningTest, runForwards);
            _autotuneDriveProxy.WaitForAutoTuneToStart(ref OK);

            // Cancel is passed by value, as it stands at this call. The timeout result is used
            // later when the parameter read outcome is reported.
            AutoTunedValues = _autotuneDriveProxy.WaitForAutoTuneToComplete(ref OK, ref timeout, Cancel, tuningTest);

            // Control is released whatever OK is.
            _autotuneDriveProxy.RelinquishDriveControl(controlWordEnable.AsBool);

            if (OK)
            {
                // Make sure drive is disabled
                _autotuneDriveProxy.WaitForDriveDisabled(ref OK);
            }
            if (OK)
            {
                // If we have no timeout then notify drive that params have been read
                _autotuneDriveProxy.NotifyParameterReadOutcome(ref OK, timeout);
            }

            // Restore reference selectors if changed
            if (tuningTest == T_AUTOTUNE.MechanicalLoad || tuningTest == T_AUTOTUNE.Combined)
            {
                // Each selector gets back the value saved at the same index, and only when both
                // lists exist and have the same length.
                if (!useReference && selectors != null && originalSelectors != null && selectors.Count == originalSelectors.Count)
                {
                    foreach (var s in selectors)
                    {
                        s.Value = originalSelectors[selectors.IndexOf(s)];
                    }
                }

                _autotuneDriveProxy.ResetInertiaTuneSettings(inertiaTuning);
            }

            // Turn off Autotune
            _autotuneDriveProxy.WriteAutotune(0);

            // Cancel is checked again, so a cancel that arrives during the tune reports Cancelled
            // and returns false even if the tune steps succeeded.
            if (Cancel)
            {
                // Indicate status has been cancelled
                _autotuneDriveProxy.SendStatus(T_AUTOTUNE_STATUS.Cancelled);
                OK = false;
            }

            if (connection != null)
            {
                connection.StatusChanged -= Connection_StatusChanged;
            }

            return OK;
        }

        /// <summary>
        /// Only the ReConnecting status is reported, as Cancelling. Other statuses are ignored, and
        /// this handler does not set Cancel.
        /// </summary>
        private void Connection_StatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            if (e.NewStatus == ConnectionStatus.ReConnecting)
            {
                _autotuneDriveProxy.SendStatus(T_AUTOTUNE_STATUS.Cancelling);
            }
        }

        #endregion Private Methods
    }
}
