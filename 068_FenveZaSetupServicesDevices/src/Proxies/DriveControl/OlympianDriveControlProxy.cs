/*
 * Takes and releases control for a drive without control word override. Control is taken by
 * stopping user programs and, when the module has drive control, disabling EtherCAT control; the
 * saved flags drive restoration on release. Release writes control word enable, a zero control
 * word and run off, then restores programs and EtherCAT. TriggerAutoTune writes the direction and
 * then run.
 */
using NLog;
using FenveZa.Devices;
using static FenveZa.Setup.Core;

namespace FenveZa.Setup.Services.Devices.Proxies.DriveControl
{
	public class OlympianDriveControlProxy : IDriveControlProxy, IProxy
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

		public OlympianDriveControlProxy(IDevice device)
		{
			this.DriveProxy = Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);
		}

		public virtual bool GetDriveControl(bool ok, bool? runPermit)
		{
			// When ok is false on entry, neither user programs nor EtherCAT are touched.
			if (ok)
			{
				// User programs are stopped before EtherCAT control is taken; the EtherCAT step
				// still runs after a failed stop, but its success does not undo that failure.
				this.UserProgramDisabled = this.DriveProxy.StopUserPrograms(ref ok);
				bool userProgramsStopped = ok;
				if (this.DriveProxy.ModuleHasDriveControl())
				{
					this.EtherCATControlDisabled = this.DriveProxy.SetEtherCATDriveControl(ref ok, true);
					ok = ok && userProgramsStopped;
				}
			}
			if (ok)
			{
				this.HasDriveControl = true;
			}
			return ok;
		}

		/// <summary>
		/// The three writes are all attempted and alone decide the result; the user program and
		/// EtherCAT restores do not affect it.
		/// </summary>
		public virtual bool RelinquishDriveControl(bool controlWordEnable)
		{
			bool released = false;
			bool controlWordEnableWritten = this.DriveProxy.WriteControlWordEnable(controlWordEnable);
			bool controlWordWritten = this.DriveProxy.WriteControlWord(0);
			bool runWritten = this.DriveProxy.WriteRun(false);
			if (this.UserProgramDisabled)
			{
				this.DriveProxy.WriteOnboardUserProgramEnable(this.DriveProxy.OnBoardUserProgramState);
			}
			if (this.EtherCATControlDisabled)
			{
				this.DriveProxy.SetEtherCATDriveControl(ref released, !this.EtherCATControlDisabled);
			}
			// Reassigning released here discards whatever SetEtherCATDriveControl left in it.
			released = (controlWordEnableWritten && controlWordWritten && runWritten);
			if (released)
			{
				this.HasDriveControl = false;
			}
			return released;
		}

		/// <summary>
		/// The direction is written first, and run is written only if that succeeds. For example,
		/// runForwards false writes reverse true, then run true.
		/// </summary>
		public virtual bool TriggerAutoTune(bool runForwards)
		{
			bool ok = false;
			if (!runForwards)
			{
				ok = this.DriveProxy.WriteReverse(true);
			}
			else
			{
				ok = this.DriveProxy.WriteReverse(false);
			}
			if (ok)
			{
				ok = this._driveProxy.WriteRun(true);
			}
			return ok;
		}
	}
}
