/*
 * Runs the shared steps of a drive auto-tune, with `_driveProxy` for parameter reads and writes
 * and `driveControlProxy` for taking and releasing control. Most steps take an `ok` flag and do
 * nothing once it is false. On a failed read or a bad result they raise a status event and clear
 * `ok`, so a caller can chain them and stop at the first failure. Subclasses supply the
 * device-specific steps: starting the test, waiting for start or inactivity, and which parameters
 * a test yields. Completion polling combines enable conditions with the status word, and on
 * success the test's parameters are read back as one list.
 */
using NLog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Tuning;
using FenveZa.Setup.Parameters;
using static FenveZa.Setup.Core;

namespace FenveZa.Setup.Services.Devices.Proxies.AutoTune
{
	public abstract class AutotuneProxyBase : IAutoTuneProxy, IProxy
	{
		
		/// <summary>
		/// Target of every drive read and write in this class; it must be set before any step runs.
		/// </summary>
		public IDriveProxy _driveProxy{ get; set; }

		/// <summary>
		/// Must be set before GetDriveControl or RelinquishDriveControl is called.
		/// </summary>
		public IDriveControlProxy driveControlProxy { get; set; }
		
		/// <summary>
		/// Written back by ResetInertiaTuneSettings when it is told the ramp mode changed, so it
		/// must hold a value by then.
		/// </summary>
		public PValue PreviousRampMode { get; set; }

		/// <summary>
		/// Only NotifyParameterReadOutcome reads this, to hold back the final status.
		/// </summary>
		public bool Cancelled { get; set; }

		public bool UserProgramDisabled { get; set; }
		
		public event EventHandler<AutoTuneStatusArgs> AutoTuneStatusChanged;

		/// <summary>
		/// Reads parameter 0 only as a communications probe: the read status decides the result and
		/// the value is ignored.
		/// </summary>
		public virtual bool CheckDriveCommunications(ref bool ok)
		{
			if (ok)
			{
				PValue pValue = this._driveProxy.ReadParameter0();
				if (!pValue.StatusOk)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Failed);
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Two failures are told apart: a failed read sends Failed, and a readable zero value sends
		/// DriveNotHealthy. The ok test on the second check stops both statuses being sent for one
		/// read.
		/// </summary>
		public virtual bool CheckDriveHealthy(ref bool ok)
		{
			if (ok)
			{
				PValue pValue = this._driveProxy.ReadDriveHealthy();
				if (!pValue.StatusOk)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Failed);
					ok = false;
				}
				if (ok && pValue.AsInt == 0)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.DriveNotHealthy);
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// The control proxy decides the result from the incoming ok; its UserProgramDisabled is
		/// copied here so both objects agree on whether user programs were stopped.
		/// </summary>
		public virtual bool GetDriveControl(bool ok, bool runPermit)
		{
			ok = this.driveControlProxy.GetDriveControl(ok, new bool?(runPermit));
			this.UserProgramDisabled = this.driveControlProxy.UserProgramDisabled;
			if (!ok)
			{
				this.SendStatus(T_AUTOTUNE_STATUS.NotRequestingDriveControl);
			}
			return ok;
		}

		public abstract void WaitForDriveInactive(ref bool ok);

		/// <summary>
		/// Polls with no delay until the bit with value 2 of the enable conditions clears, or until
		/// a read fails and clears ok. For example, conditions 6 give 6 &amp; 2 = 2 and the wait
		/// goes on, while 4 gives 0 and ends it.
		/// </summary>
		public virtual void WaitForDriveDisabled(ref bool ok)
		{
			this.SendStatus(T_AUTOTUNE_STATUS.WaitingForDriveDisable);
			bool _bool = (this.GetEnableConditions(ref ok) & 2) > 0;
			while (ok && _bool)
			{
				_bool = ((this.GetEnableConditions(ref ok) & 2) > 0);
			}
		}

		public abstract bool ConfigureMovementPhasingTestMode(ref bool ok, int value);

		public abstract bool ConfigureInertiaTuneSettings(ref bool ok);

		public abstract bool InitiateAutoTune(ref bool ok, T_AUTOTUNE tuningTest, bool runForwards = true);

		public abstract void WaitForAutoTuneToStart(ref bool ok);

		/// <summary>
		/// Each pass checks failure before completion, with no delay between passes. It returns the
		/// read parameters on success. It returns null with failed set after AutoTuneFailed, and
		/// null with ok cleared after a read error. When cancelled is passed as true the loop is
		/// skipped, the autotune parameter is written 0 and ok is cleared.
		/// </summary>
		public virtual IEnumerable<ParameterNumberAndValue> WaitForAutoTuneToComplete(ref bool ok, ref bool failed, bool cancelled, T_AUTOTUNE tuningTest)
		{
			if (ok)
			{
				bool tuneFailed = false;
				bool complete = false;
				while (!cancelled)
				{
					tuneFailed = this.AutoTuneFailed(ref ok);
					complete = this.AutoTuneComplete(ref ok);
					if (!ok)
					{
						return null;
					}
					if (tuneFailed)
					{
						this.SendStatus(T_AUTOTUNE_STATUS.AutoTuneFailed);
						ok = false;
						failed = true;
						return null;
					}
					if (complete)
					{
						break;
					}
				}
				if (!cancelled)
				{
					IEnumerable<ParameterNumberAndValue> result = this.ReadCalculatedParameters(ref ok, tuningTest);
					if (!ok)
					{
						this.SendStatus(T_AUTOTUNE_STATUS.ParameterReadFailed);
						return null;
					}
					return result;
				}
				this._driveProxy.WriteAutotune(0);
				ok = false;
			}
			return null;
		}

		public virtual void RequestStop()
		{
		}

		/// <summary>
		/// Sends a final status only when the tune neither failed nor was cancelled: Complete if
		/// ok, otherwise ParameterReadFailed.
		/// </summary>
		public virtual void NotifyParameterReadOutcome(ref bool ok, bool failed)
		{
			if (!failed && !this.Cancelled)
			{
				if (ok)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Complete);
					return;
				}
				this.SendStatus(T_AUTOTUNE_STATUS.ParameterReadFailed);
			}
		}

		/// <summary>
		/// Restores the ramp mode only when changed is true, using PreviousRampMode.
		/// </summary>
		public virtual void ResetInertiaTuneSettings(bool changed)
		{
			if (changed)
			{
				this._driveProxy.WriteRampMode(this.PreviousRampMode.AsInt);
			}
		}

		public virtual bool RelinquishDriveControl(bool controlWordEnable)
		{
			bool result = this.driveControlProxy.RelinquishDriveControl(controlWordEnable);
			this.UserProgramDisabled = this.driveControlProxy.UserProgramDisabled;
			return result;
		}

		public virtual void SendStatus(T_AUTOTUNE_STATUS status)
		{
			// The event is raised only when a handler is attached, so the invocation below never
			// runs on a null delegate.
			if (this.AutoTuneEventHandled())
			{
				this.AutoTuneStatusChanged(this, new AutoTuneStatusArgs(status));
			}
		}

		/// <summary>
		/// Complete means the enable conditions have the bit with value 4 clear and the status word
		/// has bit 0 set. For example, conditions 2 with status 1 give true, while conditions 6
		/// give false. If the first read fails, StatusWord is skipped and the result stays false.
		/// </summary>
		public virtual bool AutoTuneComplete(ref bool ok)
		{
			bool result = false;
			if (ok)
			{
				int enableConditions = this.GetEnableConditions(ref ok);
				int statusWord = this.StatusWord(ref ok);
				if (ok && (enableConditions & 4) == 0 && (statusWord & 1) == 1)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns -1 when skipped or failed. Since -1 has every bit set, callers must test ok
		/// rather than the bits alone, as WaitForDriveDisabled and AutoTuneComplete do.
		/// </summary>
		public virtual int GetEnableConditions(ref bool ok)
		{
			int result = -1;
			if (ok)
			{
				PValue pValue = this._driveProxy.ReadEnableConditions();
				if (!pValue.StatusOk)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Failed);
					ok = false;
				}
				else
				{
					result = pValue.AsInt;
				}
			}
			return result;
		}

		/// <summary>
		/// Failure means bit 0 of the status word is clear. The ok guard matters because StatusWord
		/// returns 0 when it is skipped or fails.
		/// </summary>
		public virtual bool AutoTuneFailed(ref bool ok)
		{
			bool result = false;
			if (ok)
			{
				int statusWord = this.StatusWord(ref ok);
				if (ok && (statusWord & 1) == 0)
				{
					result = true;
				}
			}
			return result;
		}

		public virtual bool AutoTuneActive(ref bool ok)
		{
			bool result = false;
			if (ok)
			{
				PValue pValue = this._driveProxy.ReadAutotuneActive();
				if (!pValue.StatusOk)
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Failed);
					ok = false;
				}
				else
				{
					// Any nonzero value counts as active.
					result = (pValue.AsInt != 0);
				}
			}
			return result;
		}

		public virtual bool AutoTuneEventHandled()
		{
			return this.AutoTuneStatusChanged != null;
		}

		public virtual void WriteAutotune(int value)
		{
			this._driveProxy.WriteAutotune(value);
		}

		/// <summary>
		/// Returns the ramp mode read before forcing it to 0, so the caller can keep it for
		/// ResetInertiaTuneSettings. This step neither reads nor changes ok.
		/// </summary>
		public virtual PValue ConfigureRampMode(ref bool ok)
		{
			PValue pValue = this._driveProxy.ReadRampMode();
			if (pValue != 0m)
			{
				this._driveProxy.WriteRampMode(0);
			}
			return pValue;
		}

		public abstract List<ParameterNumber> CheckForTunedParameterList(IDevice device, T_AUTOTUNE tuningTest);

		public virtual PValue GetControlWordEnable()
		{
			return this._driveProxy.ReadControlWordEnable();
		}

		/// <summary>
		/// Returns the values only when AllOk accepts the whole list; otherwise it returns null and
		/// clears ok.
		/// </summary>
		public virtual IEnumerable<ParameterNumberAndValue> ReadCalculatedParameters(ref bool ok, T_AUTOTUNE tuningTest)
		{
			if (ok)
			{
				IEnumerable<ParameterNumber> autotuneParameters = this.GetAutotuneParameters(tuningTest);
				IEnumerable<ParameterNumberAndValue> pvList = this._driveProxy.ReadParameterList(autotuneParameters);
				if (this._driveProxy.AllOk(pvList))
				{
					return pvList;
				}
				ok = false;
			}
			return null;
		}

		public virtual IEnumerable<ParameterNumber> GetAutotuneParameters(T_AUTOTUNE tuningTest)
		{
			// Uses the subclass's parameter list for the drive's base device.
			return this.CheckForTunedParameterList(this._driveProxy.BaseDevice, tuningTest);
		}

		public abstract IEnumerable<string> GetAutotuneTypes();

		/// <summary>
		/// Keeps only parameters the device has and shows, in their original order. An empty input
		/// gives an empty list.
		/// </summary>
		protected internal virtual List<ParameterNumber> FilterMissingParameters(IDevice device, List<ParameterNumber> parameters)
		{
			List<ParameterNumber> list = new List<ParameterNumber>();
			foreach (ParameterNumber current in parameters)
			{
				FenveZa.Parameters.IParameter parameter = device.Parameter(current.Menu, current.Parameter);
				if (parameter != null && parameter.Visible)
				{
					list.Add(current);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns 0 when skipped or failed, so callers must check ok before reading its bits.
		/// </summary>
		public virtual int StatusWord(ref bool ok)
		{
			int result = 0;
			if (ok)
			{
				PValue pValue = this._driveProxy.ReadStatusWord();
				if (pValue.StatusOk)
				{
					result = pValue.AsInt;
				}
				else
				{
					this.SendStatus(T_AUTOTUNE_STATUS.Failed);
					ok = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Answers for the drive behind _driveProxy; the device argument is not used.
		/// </summary>
		public virtual bool DeviceHasSTO(IDevice device)
		{
			return this._driveProxy.STOExists();
		}
	}
}
