/*
 * Runs autotune on a drive through two collaborators: a drive proxy for parameter reads and
 * writes, and a drive-control proxy for taking control and triggering the tune. Most steps thread
 * a shared ref bool ok flag, doing nothing once it is false and clearing it on a failed read,
 * write or cancellation, so a caller can chain the steps and check the flag once. Failures and
 * progress are reported through SendStatus. The wait methods poll in loops until a condition
 * clears, Cancelled is seen, or a read fails. Which parameters a finished tune may have changed,
 * and which tune types are offered, depend on the drive's mode.
 */
using FenveZa.Devices;
using FenveZa.Diagnostics;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Status = FenveZa.Parameters.Values.ValueStatus;
using FenveZa.Setup.Parameters;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;
using FenveZa.Setup.Resources.Common;
using FenveZa.Setup.Services.Devices.Properties;
using FenveZa.Setup.Tuning;
using NLog;
using System.Collections.Generic;

namespace FenveZa.Setup.Services.Devices.Proxies.AutoTune
{
    /// <summary>
    /// Runs autotune operations on a drive device.
    /// </summary>
    public class GT8AutotuneProxy : AutotuneProxyBase
    {

        #region Public methods

        /// <summary>
        /// Waits only while both PHASING_REQUIRED and PHASING_TOO_SLOW are set in the enable
        /// conditions. For example, a value with only PHASING_REQUIRED set skips the status and the
        /// loop.
        /// </summary>
        public override void WaitForDriveInactive(ref bool ok)
        {
            if (ok)
            {
                int enableConditions = GetEnableConditions(ref ok);
                if (ok)
                {
                    // The waiting status is sent once before polling, not on every pass of the
                    // loop.
                    if (((enableConditions & (int)T_ENABLE_CONDITIONS.PHASING_REQUIRED) == (int)T_ENABLE_CONDITIONS.PHASING_REQUIRED) && ((enableConditions & (int)T_ENABLE_CONDITIONS.PHASING_TOO_SLOW) == (int)T_ENABLE_CONDITIONS.PHASING_TOO_SLOW))
                    {
                        SendStatus(T_AUTOTUNE_STATUS.WAITING_FOR_PHASE_TO_STOP);
                    }
                    // Re-reads the conditions on each pass with no delay between reads. A failed
                    // read leaves ok false from GetEnableConditions, and cancellation clears ok
                    // itself.
                    while ((enableConditions & (int)T_ENABLE_CONDITIONS.PHASING_REQUIRED) == (int)T_ENABLE_CONDITIONS.PHASING_REQUIRED && (enableConditions & (int)T_ENABLE_CONDITIONS.PHASING_TOO_SLOW) == (int)T_ENABLE_CONDITIONS.PHASING_TOO_SLOW)
                    {
                        enableConditions = GetEnableConditions(ref ok);
                        if (!ok)
                        {
                            break;
                        }
                        if (Cancelled)
                        {
                            ok = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same result it stores in ok, so callers can use either one. Reports
        /// STARTUP_FAILED only when the write itself fails, not when ok was already false.
        /// </summary>
        public override bool ConfigureMovementPhasingTestMode(ref bool ok, int value)
        {
            if (ok)
            {
                ok = _driveProxy.WriteMinimalMovementPhasingTestMode(value);
                if (!ok)
                {
                    SendStatus(T_AUTOTUNE_STATUS.STARTUP_FAILED);
                }

            }
            return ok;
        }

        /// <summary>
        /// ok is taken by value and replaced by the control proxy's result. UserProgramDisabled is
        /// copied from the control proxy whether or not control was obtained.
        /// </summary>
        public override bool GetDriveControl(bool ok, bool runPermit)
        {
            ok = driveControlProxy.GetDriveControl(ok, runPermit);
            UserProgramDisabled = driveControlProxy.UserProgramDisabled;
            if (!ok)
            {
                SendStatus(T_AUTOTUNE_STATUS.FAILED);
            }
            return ok;
        }

        /// <summary>
        /// Wait for the autotune to have started.
        /// If a phasing test is enabled, waits for it to finish first.
        /// </summary>
        public override void WaitForAutoTuneToStart(ref bool ok)
        {
            if (ok)
            {
                // Parameter 6.40 is read as a flag that decides whether the first wait loop runs.
                // A bad status ends the start-up with STARTUP_FAILED.
                PValue phasingTest = _driveProxy.ReadParameter(6, 40);
                if (!phasingTest.StatusOk)
                {
                    SendStatus(T_AUTOTUNE_STATUS.STARTUP_FAILED);
                    ok = false;
                }
                if (ok && phasingTest.AsBool)
                {
                    SendStatus(T_AUTOTUNE_STATUS.WAITING_FOR_PHASING_TEST_TO_FINISH);
                    PValue activeparam = default;
                    // Polls 6.38 until it reads true. A Disconnected status leaves the loop
                    // without clearing ok, while any other bad status fails the start-up.
                    do
                    {
                        if (Cancelled)
                        {
                            ok = false;
                            break;
                        }
                        activeparam = _driveProxy.ReadParameter(6, 38);
                        if (activeparam.Status == Status.Disconnected)
                        {
                            break;
                        }
                        if (!activeparam.StatusOk)
                        {
                            SendStatus(T_AUTOTUNE_STATUS.STARTUP_FAILED);
                            ok = false;
                            break;
                        }
                    }
                    while (!activeparam.AsBool);
                }
                // The second loop ends on cancellation, on a failed read, when AutoTuneActive
                // reports true (sending TARGET_REACHED), or once the tune reports failed or
                // complete.
                SendStatus(T_AUTOTUNE_STATUS.RUNNING);
                bool active;
                bool failed = false;
                bool complete = false;
                do
                {
                    if (Cancelled)
                    {
                        ok = false;
                        break;
                    }
                    active = AutoTuneActive(ref ok);
                    if (!ok)
                    {
                        break;
                    }
                    if (active)
                    {
                        SendStatus(T_AUTOTUNE_STATUS.TARGET_REACHED);
                        break;
                    }
                    // Both checks run on each pass, and the loop condition then tests ok, so a
                    // failure from either read also stops the loop.
                    failed = AutoTuneFailed(ref ok);
                    complete = AutoTuneComplete(ref ok);
                }
                while (ok && !(failed || complete));
            }
        }

        /// <summary>
        /// Keeps whatever ConfigureRampMode returns in PreviousRampMode and reports the ok flag it
        /// leaves behind.
        /// </summary>
        public override bool ConfigureInertiaTuneSettings(ref bool ok)
        {
            PreviousRampMode = ConfigureRampMode(ref ok);
            return ok;
        }

        /// <summary>
        /// The test code is written first and the tune is then triggered in the given direction.
        /// STARTED is sent only when both succeed, STARTUP_FAILED when either fails, and nothing is
        /// sent if ok was already false.
        /// </summary>
        public override bool InitiateAutoTune(ref bool ok, T_AUTOTUNE tuningTest, bool runForwards = true)
        {
            if (ok)
            {
                ok = _driveProxy.WriteAutotune((int)tuningTest);
                if (ok)
                {
                    ok = driveControlProxy.TriggerAutoTune(runForwards);
                    if (ok)
                    {
                        SendStatus(T_AUTOTUNE_STATUS.STARTED);
                        return ok;
                    }
                }
                SendStatus(T_AUTOTUNE_STATUS.STARTUP_FAILED);
            }
            return ok;
        }

        /// <summary>
        /// Chooses the parameter numbers a tune may have changed, from the device mode and the test
        /// type. Combinations not listed, such as a servo stationary tune, leave the list empty and
        /// the method returns null.
        /// </summary>
        public override List<ParameterNumber> CheckForTunedParameterList(IDevice device, T_AUTOTUNE tuningTest)
        {
            List<ParameterNumber> x = new List<ParameterNumber>();
            switch (device.Mode.Value)
            {
                case (long)T_MODE.SERVO:
                    {
                        switch (tuningTest)
                        {
                            case T_AUTOTUNE.SPIN_START_TUNE:

                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 4, 13),
                                    new ParameterNumber(0, 4, 14),
                                    new ParameterNumber(0, 5, 17),
                                    new ParameterNumber(0, 5, 24),
                                    new ParameterNumber(0, 5, 59),
                                    new ParameterNumber(0, 5, 60)
                                };
                                // For a servo spin-start tune, 5.48 is included only when
                                // parameter 5.49 reads true on the device.
                                if (device.Parameter(5, 49).Value.AsBool)
                                {
                                    x.Add(
                                        new ParameterNumber(0, 5, 48)
                                    );
                                }
                                break;
                            case T_AUTOTUNE.ROTATING_TUNE:
                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 4, 45),
                                    new ParameterNumber(0, 5, 10),
                                    new ParameterNumber(0, 5, 25),
                                    new ParameterNumber(0, 5, 29),
                                    new ParameterNumber(0, 5, 30),
                                    new ParameterNumber(0, 5, 62),
                                    new ParameterNumber(0, 5, 63)
                                };
                                break;
                        }
                        break;
                    }
                // FEEDBACK and OPENLOOP share one set of lists.
                case (long)T_MODE.FEEDBACK:
                case (long)T_MODE.OPENLOOP:
                    {
                        switch (tuningTest)
                        {
                            case T_AUTOTUNE.SPIN_START_TUNE:

                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 4, 13),
                                    new ParameterNumber(0, 4, 14),
                                    new ParameterNumber(0, 5, 17),
                                    new ParameterNumber(0, 5, 24),
                                    new ParameterNumber(0, 5, 59),
                                    new ParameterNumber(0, 5, 60)
                                };
                                break;
                            case T_AUTOTUNE.ROTATING_TUNE:
                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 3, 25),
                                    new ParameterNumber(0, 4, 13),
                                    new ParameterNumber(0, 4, 14),
                                    new ParameterNumber(0, 5, 16),
                                    new ParameterNumber(0, 5, 17),
                                    new ParameterNumber(0, 5, 24),
                                    new ParameterNumber(0, 5, 59),
                                    new ParameterNumber(0, 5, 60),
                                    new ParameterNumber(0, 5, 72)
                                };
                                break;
                            // Both stationary variants report only 3.18.
                            case T_AUTOTUNE.STATIONARY_TUNE:
                            case T_AUTOTUNE.FULL_STATIONARY_TUNE:
                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 3, 18)
                                };
                                break;
                            case T_AUTOTUNE.OSCILLATING_LOAD_TUNE:
                                x = new List<ParameterNumber>()
                                {
                                    new ParameterNumber(0, 3, 25),
                                    new ParameterNumber(0, 4, 13),
                                    new ParameterNumber(0, 4, 14),
                                    new ParameterNumber(0, 5, 17),
                                    new ParameterNumber(0, 5, 24),
                                    new ParameterNumber(0, 5, 59),
                                    new ParameterNumber(0, 5, 60)
                                };
                                break;
                        }
                        break;
                    }
            }

            // A non-empty list is passed through FilterMissingParameters with the device before it
            // is returned.
            if (x.Count > 0)
            {
                return FilterMissingParameters(device, x);
            }
            return null;
        }

        /// <summary>
        /// Get list of autotune types - dependent on mode
        /// </summary>
        public override IEnumerable<string> GetAutotuneTypes()
        {
            List<string> autoTuneTypes = null;
            // The mode is read from the drive proxy's base device here, while
            // CheckForTunedParameterList reads it from the device passed in.
            switch (_driveProxy.BaseDevice.Mode.Value)
            {
                case (int)T_MODE.SERVO:
                    autoTuneTypes = new List<string>()
                    {
                        SR.StationaryAutotuneType,
                        SR.RotatingAutotuneType,
                        SR.InertiaOscillatingAutotuneType,
                        SR.InertiaRampedAutotuneType
                    };
                    break;
                default:
                    autoTuneTypes = new List<string>()
                    {
                        SR.StationaryAutotuneType,
                        SR.RotatingAutotuneType,
                        SR.InertiaOscillatingAutotuneType,
                        SR.InertiaRampedAutotuneType,
                        SR.FullStationaryAutotuneType
                    };
                    break;
            }
            return autoTuneTypes;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the two proxies. Every method that reads or writes the drive uses them, so
        /// both must be supplied.
        /// </summary>
        public GT8AutotuneProxy(IDriveProxy deviceProxy, IDriveControlProxy deviceControlProxy) : base()
        {
            _driveProxy = deviceProxy;
            driveControlProxy = deviceControlProxy;
        }

        #endregion

    }
}
