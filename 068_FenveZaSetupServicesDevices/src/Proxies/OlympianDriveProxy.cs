/*
 * Maps named drive operations onto menu and parameter numbers through DriveProxyBase's
 * ReadParameter and WriteParameter. It matches devices whose classifier family value is 1.
 * Operations this class does not implement return fixed results: false for override writes and the
 * phasing test mode, false as the feedback mode, and an empty PValue for the override enable read.
 * StopUserPrograms saves the program enable value in OnBoardUserProgramState so it can be restored
 * later.
 */
using System.Diagnostics.CodeAnalysis;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Parameters;
using NLog;

namespace FenveZa.Setup.Services.Devices.Proxies
{
	public class OlympianDriveProxy : DriveProxyBase
	{
		/// <summary>
		/// Lets a subclass skip the device constructor and set BaseDevice itself.
		/// </summary>
		protected OlympianDriveProxy()
		{
		}

		public OlympianDriveProxy(IDevice device)
			: base(device)
		{
			// A null device or classifier gives false, because the null-conditional comparison
			// with 1 is false.
			this.DeviceMatchesExpectation = device == null ? false : device.Classifier?.Family.Value == 1;
		}

		public override bool DeviceMatchesExpectation
		{
			get;
		}

		/// <summary>
		/// STO counts as present when both parameters 8.39 and 8.40 can be read, whatever their
		/// values; ReadSTOStatus instead needs both to be true.
		/// </summary>
		public override bool STOExists()
		{
			PValue stoInput1 = this.ReadParameter(8, 39);
			PValue stoInput2 = this.ReadParameter(8, 40);
			return stoInput1.StatusOk && stoInput2.StatusOk;
		}

		public override bool ReadSTOStatus()
		{
			PValue stoInput1 = this.ReadParameter(8, 39);
			PValue stoInput2 = this.ReadParameter(8, 40);
			return stoInput1.AsBool && stoInput2.AsBool;
		}

		/// <summary>
		/// If the program enable is already 0, nothing is written and the result is false with ok
		/// unchanged. Otherwise the value is saved and 0 is written. The result is true once that
		/// write succeeds, even if the following reset fails or the status read is not 3, which
		/// only clears ok.
		/// </summary>
		public override bool StopUserPrograms(ref bool ok)
		{
			bool result = false;
			if (ok)
			{
				PValue value = this.ReadOnboardUserProgramEnable();
				if (value != 0m)
				{
					this.OnBoardUserProgramState = this.ReadOnboardUserProgramEnable().AsInt;
					ok = this.WriteOnboardUserProgramEnable(0);
					if (ok)
					{
						result = true;
						ok = this.Reset();
						if (ok && this.ReadOnboardUserProgramStatus() != 3m)
						{
							ok = false;
						}
					}
				}
			}
			return result;
		}

		public override bool WriteRampMode(int value)
		{
			return this.WriteParameter(2, 4, (PValue)value);
		}

		public override bool WriteTestLoad(int value)
		{
			return this.WriteParameter(5, 21, (PValue)value);
		}

		public override bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable)
		{
			return false;
		}

		public override bool WriteReverse(bool value)
		{
			return this.WriteParameter(6, 33, (PValue)value);
		}

		public override bool WriteRun(bool value)
		{
			return this.WriteParameter(6, 34, (PValue)value);
		}

		public override bool WriteDriveEnable(bool value)
		{
			// Writes an explicit 1 or 0 decimal rather than converting the bool.
			if (value)
			{
				return this.WriteParameter(6, 15, (PValue)decimal.One);
			}
			return this.WriteParameter(6, 15, (PValue)decimal.Zero);
		}

		public override bool WriteUserEnable(bool value)
		{
			return this.WriteParameter(6, 38, (PValue)value);
		}

		public override bool WriteOnboardUserProgramEnable(int value)
		{
			return this.WriteParameter(11, 47, (PValue)value);
		}

		public override bool WriteParameter0(int value)
		{
			return this.WriteParameter(0, 0, (PValue)value);
		}

		public override bool Reset()
		{
			// Reset is a write of true to 10.33.
			return this.WriteParameter(10, 33, (PValue)true);
		}

		public override bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse, bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference, bool jogReverse, bool reset = false, bool watchdog = false)
		{
			return false;
		}

		public override bool WriteControlWord(int value)
		{
			return this.WriteParameter(6, 42, (PValue)value);
		}

		public override bool WriteMinimalMovementPhasingTestMode(int value)
		{
			return false;
		}

		public override bool WriteAutotune(int value)
		{
			return this.WriteParameter(5, 12, (PValue)value);
		}

		public override bool WriteControlWordEnable(bool enable)
		{
			return this.WriteParameter(6, 43, (PValue)enable);
		}

		public override PValue ReadActive()
		{
			return this.ReadParameter(10, 2);
		}

		public override PValue ReadAtZeroSpeed()
		{
			return this.ReadParameter(10, 3);
		}

		public override PValue ReadTrip0()
		{
			return this.ReadParameter(10, 20);
		}

		public override PValue ReadTrip0Subtrip()
		{
			return this.ReadParameter(10, 70);
		}

		public override PValue ReadAutotuneActive()
		{
			return this.ReadParameter(10, 65);
		}

		public override PValue ReadControlWord()
		{
			return this.ReadParameter(6, 42);
		}

		public override PValue ReadControlWordEnable()
		{
			return this.ReadParameter(6, 43);
		}

		public override PValue ReadControlWordOverrideEnable()
		{
			// Returns a value built from null, without reading the drive.
			return new PValue(null);
		}

		public override PValue ReadRun()
		{
			return this.ReadParameter(6, 34);
		}

		public override PValue ReadSoftwareEnable()
		{
			return this.ReadParameter(6, 38);
		}

		public override FenveZa.Parameters.IParameter GetDriveState()
		{
			// Returns the parameter object from BaseDevice, not a read value; ReadDriveStatus
			// reads the same number 10.101.
			return this.BaseDevice.Parameter(10, 101);
		}

		public override FenveZa.Parameters.IParameter GetActiveAlarm()
		{
			return this.BaseDevice.Parameter(10, 104);
		}

		public override PValue ReadTestLoad()
		{
			return this.ReadParameter(5, 21);
		}

		public override PValue ReadOnboardUserProgramEnable()
		{
			return this.ReadParameter(11, 47);
		}

		public override PValue ReadOnboardUserProgramStatus()
		{
			return this.ReadParameter(11, 48);
		}

		public override PValue ReadDriveHealthy()
		{
			return this.ReadParameter(10, 1);
		}

		public override PValue ReadEnableConditions()
		{
			return this.ReadParameter(6, 10);
		}

		public override PValue ReadStatusWord()
		{
			return this.ReadParameter(10, 40);
		}

		public override PValue ReadDriveStatus()
		{
			return this.ReadParameter(10, 101);
		}

		public override PValue ReadFeedbackMode()
		{
			// False converts implicitly to the PValue returned.
			return false;
		}

		public override PValue ReadDriveEnable()
		{
			return this.ReadParameter(6, 15);
		}

		public override PValue ReadRampMode()
		{
			return this.ReadParameter(2, 4);
		}
	}
}
