/*
 * Takes control of a drive that has a control word override, with each step running only after the
 * one before it succeeds. It captures drive enable on entry, zeroes the override word, enables the
 * override, then stops user programs and disables EtherCAT control. Release undoes these in
 * reverse order and writes back the drive enable captured on entry.
 */
using FenveZa.Devices;
using static FenveZa.Setup.Core;

namespace FenveZa.Setup.Services.Devices.Proxies.DriveControl
{
	public class OlympianRefreshDriveControlProxy : OlympianDriveControlProxy
	{
		/// <summary>
		/// Read before ok is checked, so it is captured even when taking control fails; it is
		/// written back on release.
		/// </summary>
		private bool _enabledOnEntry;

		public OlympianRefreshDriveControlProxy(IDevice device)
			: base(device)
		{
			base.DriveProxy = Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);
		}

		public override bool GetDriveControl(bool ok, bool? runPermit)
		{
			this._enabledOnEntry = base.DriveProxy.ReadDriveEnable().AsBool;
			if (ok)
			{
				// The override word is all zeros when the override is then enabled.
				ok = base.DriveProxy.WriteControlWordOverride(false, false, false, false, false, false, false, false, false, false);
				if (ok)
				{
					ok = base.DriveProxy.WriteControlWordOverrideEnable(true, false);
					if (ok)
					{
						base.UserProgramDisabled = base.DriveProxy.StopUserPrograms(ref ok);
						if (ok && base.DriveProxy.ModuleHasDriveControl())
						{
							base.EtherCATControlDisabled = base.DriveProxy.SetEtherCATDriveControl(ref ok, true);
						}
					}
				}
			}
			if (ok)
			{
				base.HasDriveControl = true;
			}
			return ok;
		}

		/// <summary>
		/// If zeroing the override word fails, nothing else is restored, drive enable included.
		/// Unlike the base class, the EtherCAT restore result counts toward released here.
		/// </summary>
		public override bool RelinquishDriveControl(bool controlWordEnable)
		{
			bool released = base.DriveProxy.WriteControlWordOverride(false, false, false, false, false, false, false, false, false, false);
			if (released)
			{
				released = base.DriveProxy.WriteControlWordOverrideEnable(false, false);
				if (base.UserProgramDisabled)
				{
					base.DriveProxy.WriteOnboardUserProgramEnable(base.DriveProxy.OnBoardUserProgramState);
				}
				if (released && base.EtherCATControlDisabled)
				{
					released = base.DriveProxy.SetEtherCATDriveControl(ref released, !base.EtherCATControlDisabled);
				}
				// Drive enable is written back whether or not the override disable and EtherCAT
				// restore succeeded.
				base.DriveProxy.WriteDriveEnable(this._enabledOnEntry);
			}
			if (released)
			{
				base.HasDriveControl = false;
			}
			return released;
		}

		public override bool TriggerAutoTune(bool runForwards)
		{
			// Unlike the Gt8 word, notStop stays clear; enable, direction and autoManual are set.
			return base.DriveProxy.WriteControlWordOverride(true, runForwards, false, !runForwards, false, false, false, true, false, false);
		}
	}
}
