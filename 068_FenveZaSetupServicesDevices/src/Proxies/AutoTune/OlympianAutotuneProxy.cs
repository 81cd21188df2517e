using FenveZa.Devices;
using FenveZa.Setup.Parameters;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;
using FenveZa.Setup.Services.Devices.Properties;
using FenveZa.Setup.Tuning;
using System.Collections.Generic;

namespace FenveZa.Setup.Services.Devices.Proxies.AutoTune
{
    /// <summary>
    /// Runs autotune operations on a drive of the Olympian families (also elevator GT8 drives), which
    /// have no movement phasing test: the tune is started through run and direction.
    /// </summary>
    public class OlympianAutotuneProxy : AutotuneProxyBase
    {
        #region Public methods

        public override void WaitForDriveInactive(ref bool ok)
        {
            // Polls the drive active flag until it clears, a read fails or the tune is cancelled.
            while (ok)
            {
                var active = _driveProxy.ReadActive();
                if (!active.StatusOk)
                {
                    SendStatus(T_AUTOTUNE_STATUS.Failed);
                    ok = false;
                    break;
                }
                if (!active.AsBool)
                {
                    break;
                }
                if (Cancelled)
                {
                    ok = false;
                }
            }
        }

        public override bool ConfigureMovementPhasingTestMode(ref bool ok, int value)
        {
            // This family has no phasing test, so there is nothing to configure.
            return ok;
        }

        public override bool ConfigureInertiaTuneSettings(ref bool ok)
        {
            PreviousRampMode = ConfigureRampMode(ref ok);
            return ok;
        }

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
        /// Waits until the autotune is active, or has already failed or completed.
        /// </summary>
        public override void WaitForAutoTuneToStart(ref bool ok)
        {
            if (ok)
            {
                SendStatus(T_AUTOTUNE_STATUS.RUNNING);
                bool failed = false;
                bool complete = false;
                do
                {
                    if (Cancelled)
                    {
                        ok = false;
                        break;
                    }
                    if (AutoTuneActive(ref ok))
                    {
                        SendStatus(T_AUTOTUNE_STATUS.TARGET_REACHED);
                        break;
                    }
                    if (!ok)
                    {
                        break;
                    }
                    failed = AutoTuneFailed(ref ok);
                    complete = AutoTuneComplete(ref ok);
                }
                while (ok && !(failed || complete));
            }
        }

        /// <summary>
        /// No list of tuned parameters is known for this family (null, as for an untuned test).
        /// </summary>
        public override List<ParameterNumber> CheckForTunedParameterList(IDevice device, T_AUTOTUNE tuningTest)
        {
            return null;
        }

        public override IEnumerable<string> GetAutotuneTypes()
        {
            return new List<string>()
            {
                SR.StationaryAutotuneType,
                SR.RotatingAutotuneType,
                SR.InertiaGenericAutotuneType
            };
        }

        #endregion

        #region Constructor

        public OlympianAutotuneProxy(IDriveProxy deviceProxy, IDriveControlProxy deviceControlProxy) : base()
        {
            _driveProxy = deviceProxy;
            driveControlProxy = deviceControlProxy;
        }

        #endregion
    }
}
