/*
 * Declares a drive proxy: generic parameter reads and writes addressed by menu and parameter
 * number, with an optional slot, plus named reads and writes for control word, run, enable,
 * autotune, ramp, trip, STO and on-board user program values. Every write method returns a bool,
 * and most reads return a PValue.
 */
namespace FenveZa.Setup.Services.Devices.Proxies {

	using FenveZa.Devices;
	using FenveZa.Parameters;
	using FenveZa.Parameters.Values;
	using FenveZa.Setup.Parameters;
	using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;
	using System.Collections.Generic;

	public interface IDriveProxy : IProxy {
		IDevice BaseDevice { get; }
		bool DeviceMatchesExpectation { get; }
		int OnBoardUserProgramState { get; }
		bool WriteParameter(int menuNumber, int parameterNumber, PValue value);
		PValue ReadParameter(int menuNumber, int parameterNumber);
		/// <summary>
		/// This overload addresses a parameter in a given slot; the overload above leaves the slot
		/// out.
		/// </summary>
		PValue ReadParameter(int slotNumber, int menuNumber, int parameterNumber);
		IParameter Parameter(int slot, int menuNumber, int parameterNumber);
		/// <summary>
		/// Returns parameter numbers paired with their values, the same shape that AllOk takes back
		/// and answers with one bool.
		/// </summary>
		IEnumerable<ParameterNumberAndValue> ReadParameterList(IEnumerable<ParameterNumber> parameters);
		bool AllOk(IEnumerable<ParameterNumberAndValue> parameters);
		/// <summary>
		/// The ref flag lets the call read and change the caller's running outcome;
		/// SetEtherCATDriveControl uses the same pattern.
		/// </summary>
		bool StopUserPrograms(ref bool ok);
		bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable);
		/// <summary>
		/// Reset and watchdog default to false, so callers may pass only the first ten bits.
		/// </summary>
		bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse, bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference, bool jogReverse, bool reset = false, bool watchdog = false);
		bool WriteControlWord(int value);
		bool WriteAutotune(int value);
		bool WriteControlWordEnable(bool enable);
		bool WriteRampMode(int value);
		bool WriteTestLoad(int value);
		PValue ReadDriveHealthy();
		PValue ReadParameter0();
		PValue ReadEnableConditions();
		PValue ReadStatusWord();
		PValue ReadDriveStatus();
		IMode ReadDriveMode();
		PValue ReadFeedbackMode();
		PValue ReadDriveEnable();
		PValue ReadTestLoad();
		PValue ReadOnboardUserProgramEnable();
		PValue ReadOnboardUserProgramStatus();
		bool WriteDriveEnable(bool value);
		bool WriteOnboardUserProgramEnable(int value);
		bool WriteParameter0(int value);
		bool WriteRun(bool value);
		bool WriteReverse(bool value);
		bool WriteUserEnable(bool value);
		bool SetEtherCATDriveControl(ref bool ok, bool value);
		bool ModuleHasDriveControl();
		bool Reset();
		bool WriteMinimalMovementPhasingTestMode(int value);
		/// <summary>
		/// Returns a bool, unlike the PValue reads around it; STOExists is a separate check.
		/// </summary>
		bool ReadSTOStatus();
		bool STOExists();
		PValue ReadActive();
		PValue ReadAtZeroSpeed();
		PValue ReadRampMode();
		PValue ReadTrip0();
		PValue ReadTrip0Subtrip();
		PValue ReadAutotuneActive();
		PValue ReadControlWord();
		PValue ReadControlWordEnable();
		PValue ReadControlWordOverrideEnable();
		PValue ReadRun();
		PValue ReadSoftwareEnable();
		IParameter GetDriveState();
		IParameter GetActiveAlarm();
	}
}
