/*
 * Takes and releases drive control through an IDriveProxy obtained from device services. When the
 * control word override enable is readable, control goes through the override word; otherwise user
 * programs are stopped instead. GetDriveControl records whether EtherCAT control and user programs
 * were disabled, so RelinquishDriveControl can restore them, and HasDriveControl tracks the
 * outcome. TriggerAutoTune writes an override word that starts motion in the chosen direction.
 */
using FenveZa.Devices;
using static FenveZa.Setup.Core;

namespace FenveZa.Setup.Services.Devices.Proxies.DriveControl
{
	public class Gt8DriveControlProxy : IDriveControlProxy, IProxy
	{
		private bool _hasDriveControl;

		private IDriveProxy _driveProxy;

		public bool EtherCATControlDisabled
		{
			get;
			set;
		}

		public bool UserProgramDisabled
		{
			get;
			set;
		}

		public IDriveProxy DriveProxy
		{
			get
			{
				return this._driveProxy;
			}
			set
			{
				this._driveProxy = value;
			}
		}

		public bool HasDriveControl
		{
			get
			{
				return this._hasDriveControl;
			}
			set
			{
				this._hasDriveControl = value;
			}
		}

		public Gt8DriveControlProxy(IDevice device)
		{
			this.DriveProxy = Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);
		}

		/// <summary>
		/// A failed ok on entry skips every write except the EtherCAT step, whose success does not
		/// undo that failure.
		/// </summary>
		public bool GetDriveControl(bool ok, bool? runPermit)
		{
			if (this.DriveProxy.ModuleHasDriveControl())
			{
				// A separate flag lets the EtherCAT call run even when ok is already false.
				bool etherCatOk = ok;
				this.EtherCATControlDisabled = this.DriveProxy.SetEtherCATDriveControl(ref etherCatOk, true);
				ok = ok && etherCatOk;
			}
			// A readable override enable selects the override path; otherwise user programs are
			// stopped.
			if (this.DriveProxy.ReadControlWordOverrideEnable().StatusOk)
			{
				if (ok)
				{
					ok = this.DriveProxy.WriteControlWordOverrideEnable(true, true);
				}
				if (ok)
				{
					IDriveProxy driveProxy = this.DriveProxy;
					bool driveEnable = true;
					bool runForward = false;
					bool jog = false;
					bool runReverse = false;
					bool forwardReverse = false;
					bool run = false;
					// Only drive enable is set and no motion bits are. notStop follows runPermit
					// only when it is true, so null counts as false.
					ok = driveProxy.WriteControlWordOverride(driveEnable, runForward, jog, runReverse, forwardReverse, run, runPermit == true, true, false, false);
				}
			}
			else if (ok)
			{
				this.UserProgramDisabled = this.DriveProxy.StopUserPrograms(ref ok);
			}
			if (ok)
			{
				this.HasDriveControl = true;
			}
			return ok;
		}

		/// <summary>
		/// All four writes are attempted whatever earlier ones return, and only they decide the
		/// result. Restoring user programs and EtherCAT control does not affect it.
		/// </summary>
		public bool RelinquishDriveControl(bool controlWordEnable)
		{
			bool released = false;
			bool overrideEnableWritten = this.DriveProxy.WriteControlWordOverrideEnable(false, false);
			bool overrideWritten = this.DriveProxy.WriteControlWordOverride(false, false, false, false, false, false, false, false, false, false);
			bool controlWordEnableWritten = this.DriveProxy.WriteControlWordEnable(controlWordEnable);
			bool controlWordWritten = this.DriveProxy.WriteControlWord(0);
			if (this.UserProgramDisabled)
			{
				// Writes back the enable value saved when programs were stopped, then clears the
				// flag so a later release does not write it again.
				this.DriveProxy.WriteOnboardUserProgramEnable(this.DriveProxy.OnBoardUserProgramState);
				this.UserProgramDisabled = false;
			}
			if (this.EtherCATControlDisabled)
			{
				this.DriveProxy.SetEtherCATDriveControl(ref released, !this.EtherCATControlDisabled);
			}
			// Reassigning released here discards whatever SetEtherCATDriveControl left in it.
			released = (overrideEnableWritten && overrideWritten && controlWordEnableWritten && controlWordWritten);
			if (released)
			{
				this.HasDriveControl = false;
			}
			return released;
		}

		public bool TriggerAutoTune(bool runForwards)
		{
			// With runForwards true, the bits for enable, runForward, notStop and autoManual are
			// set; with false, runReverse replaces runForward.
			return this.DriveProxy.WriteControlWordOverride(true, runForwards, false, !runForwards, false, false, true, true, false, false);
		}
	}
}
