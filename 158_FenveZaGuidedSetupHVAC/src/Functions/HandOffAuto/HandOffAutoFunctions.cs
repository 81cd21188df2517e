/*
 * Writes the drive parameters that go with each auto-mode reference choice of the hand-off-auto
 * setup. The parameters are fetched from the cached parameter repository. A single switch writes a
 * fixed set of values per reference type. The two ramp rates are built as PValue objects whose
 * second argument depends on the connected device's mode.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto
{
	public class HandOffAutoFunctions : BindableBase, IHandOffAutoFunctions
	{
		private readonly ICachedParameterRepository _cachedParameterRepository;
		private readonly IConnectDevice _connectDevice;

		public HandOffAutoFunctions(
			ICachedParameterRepository cachedParameterRepository,
			IConnectDevice connectDevice)
		{
			_cachedParameterRepository = cachedParameterRepository;
			_connectDevice = connectDevice;
		}

		public void SetParameterValuesOnAutoModeReferenceSelectionChanged(AutoModeReferenceType autoModeReferenceType)
		{
			IParameter referenceSelector = _cachedParameterRepository.Parameter(AutoModeReferenceField.ReferenceSelector);
			IParameter analogueInput1Mode = _cachedParameterRepository.Parameter(AutoModeReferenceField.AnalogueInput1Mode);
			IParameter pid1FbkSource = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1FbkSource);
			IParameter pid1Destination = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1Destination);
			IParameter accelRate1 = _cachedParameterRepository.Parameter(AutoModeReferenceField.AccelRate1);
			IParameter decelRate1 = _cachedParameterRepository.Parameter(AutoModeReferenceField.DecelRate1);
			IParameter networkProtocol = _cachedParameterRepository.Parameter(AutoModeReferenceField.NetworkProtocol);
			IParameter pid1Enable = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1Enable);
			IParameter pid1OutputLowerLimit = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1OutputLowerLimit);
			// A mode value of 1 gives 1, and any other value gives 3. For example, a mode of 2
			// makes the BACnet case write PValue(20.0, 3) to both ramp rates.
			var driveMode = _connectDevice.Mode.Value == 1 ? 1 : 3;
			// A reference type not listed below writes nothing. pid1OutputLowerLimit is written
			// only in the closed-loop PID case and keeps its earlier value in the others.
			switch (autoModeReferenceType)
			{
				case AutoModeReferenceType.AnalogReference:
				// This case differs from the fixed reference case only in the reference selector
				// value, 0 instead of 3.
				referenceSelector.SetValue(0M);
				analogueInput1Mode.SetValue(6M);
				pid1FbkSource.SetValue(0.000M);
				pid1Destination.SetValue(0.000M);
				accelRate1.Value = new PValue(20.0M, driveMode);
				decelRate1.Value = new PValue(20.0M, driveMode);
				networkProtocol.SetValue(0M);
				pid1Enable.SetValue(0M);
				break;
				case AutoModeReferenceType.FixedReference:
				referenceSelector.SetValue(3M);
				analogueInput1Mode.SetValue(6M);
				pid1FbkSource.SetValue(0.000M);
				pid1Destination.SetValue(0.000M);
				accelRate1.Value = new PValue(20.0M, driveMode);
				decelRate1.Value = new PValue(20.0M, driveMode);
				networkProtocol.SetValue(0M);
				pid1Enable.SetValue(0M);
				break;
				case AutoModeReferenceType.ClosedLoopPID:
				// This is the only case that enables PID 1 and sets its feedback source and
				// destination. It also uses 4 for analogue input 1 mode and ramp rates of 1.0
				// instead of 20.0.
				referenceSelector.SetValue(3M);
				analogueInput1Mode.SetValue(4M);
				pid1FbkSource.SetValue(7001.000M);
				pid1Destination.SetValue(1021.000M);
				accelRate1.Value = new PValue(1.0M, driveMode);
				decelRate1.Value = new PValue(1.0M, driveMode);
				networkProtocol.SetValue(0M);
				pid1Enable.SetValue(1M);
				pid1OutputLowerLimit.SetValue(0.00M);
				break;
				case AutoModeReferenceType.BACnet:
				// The values match the fixed reference case except the network protocol, which is
				// 1 here and 0 in the other cases.
				referenceSelector.SetValue(3M);
				analogueInput1Mode.SetValue(6M);
				pid1FbkSource.SetValue(0.000M);
				pid1Destination.SetValue(0.000M);
				accelRate1.Value = new PValue(20.0M, driveMode);
				decelRate1.Value = new PValue(20.0M, driveMode);
				networkProtocol.SetValue(1M);
				pid1Enable.SetValue(0M);
				break;
			}
		}
	}
}
