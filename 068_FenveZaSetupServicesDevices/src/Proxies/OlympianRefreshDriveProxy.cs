/*
 * Drive proxy for devices whose classifier family value is 3. It inherits the parameter map above
 * but implements the control word override: flags are packed into bits of an integer written to
 * 6.85, and the override is enabled through 6.86.
 */
using System.Diagnostics.CodeAnalysis;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Parameters;
using NLog;

namespace FenveZa.Setup.Services.Devices.Proxies
{
	public sealed class OlympianRefreshDriveProxy : OlympianDriveProxy
	{
		/// <summary>
		/// Uses the parameterless base constructor, so BaseDevice is assigned here.
		/// </summary>
		public OlympianRefreshDriveProxy(IDevice device)
		{
			this.BaseDevice = device;
			this.DeviceMatchesExpectation = device == null ? false : device.Classifier?.Family.Value == 3;
		}

		public override bool DeviceMatchesExpectation
		{
			get;
		}

		/// <summary>
		/// Each flag sets one bit. For example, driveEnable, runForward, notStop and autoManual
		/// give bits 0, 1, 6 and 7, so 1 + 2 + 64 + 128 = 195. Bits 10 to 12 and 15 upward stay
		/// clear.
		/// </summary>
		public override bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse, bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference, bool jogReverse, bool reset = false, bool watchdog = false)
		{
			int controlWord = 0;
			controlWord = DriveProxyBase.SetBit(controlWord, 0, driveEnable);
			controlWord = DriveProxyBase.SetBit(controlWord, 1, runForward);
			controlWord = DriveProxyBase.SetBit(controlWord, 2, jog);
			controlWord = DriveProxyBase.SetBit(controlWord, 3, runReverse);
			controlWord = DriveProxyBase.SetBit(controlWord, 4, forwardReverse);
			controlWord = DriveProxyBase.SetBit(controlWord, 5, run);
			controlWord = DriveProxyBase.SetBit(controlWord, 6, notStop);
			controlWord = DriveProxyBase.SetBit(controlWord, 7, autoManual);
			controlWord = DriveProxyBase.SetBit(controlWord, 8, analoguePresetReference);
			controlWord = DriveProxyBase.SetBit(controlWord, 9, jogReverse);
			controlWord = DriveProxyBase.SetBit(controlWord, 13, reset);
			controlWord = DriveProxyBase.SetBit(controlWord, 14, watchdog);
			return this.WriteParameter(6, 85, (PValue)controlWord);
		}

		/// <summary>
		/// Enabling writes 2 and disabling writes 0; disableUserProgramOnEnable has no effect here.
		/// </summary>
		public override bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable)
		{
			return this.WriteParameter(6, 86, (PValue)((!enable) ? 0 : 2));
		}

		public override PValue ReadControlWordOverrideEnable()
		{
			return this.ReadParameter(6, 86);
		}
	}
}
