/*
 * Works out the range of VM_SPEED_FREQ_KEYPAD_REF. The maximum is taken directly from
 * SpeedFrequencyReference.Maximum. The minimum starts at a mode default of -3000 (OpenLoop) or
 * -60000 (RfcA or RfcS) and is then chosen by flags. Bipolar reference gives the negated maximum,
 * negative clamping gives 0, and otherwise the minimum clamp for the selected motor is used. Modes
 * other than the three handled give a minimum of 0.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
	[DeviceVariableMetadataAttributes("VM_SPEED_FREQ_KEYPAD_REF", 0, new int[] { 12, 13, 14 })]
	internal class SpeedFrequencyKeypadReference : IDeviceVariableExtension
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		public decimal Minimum(IDevice device)
		{
			decimal minimumValue = 0;

			var mode = device.Mode;

			// For any other mode, the initial 0 is returned.
			if (mode.Value == GT8Mode.OpenLoop || mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
			{
				if (mode.Value == GT8Mode.OpenLoop)
				{
					minimumValue = -3000;
				}
				else if (mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
				{
					minimumValue = -60000;
				}

				// NegReferenceClampEnable and BipolarReferenceEnable must both read OK. Otherwise
				// the mode default is kept and a warning is logged.
				if (device?.Parameter("NegReferenceClampEnable") is IParameter negReferenceClampEnable
					&& device?.Parameter("BipolarReferenceEnable") is IParameter bipolarReferenceEnable
					&& negReferenceClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
				{
					// Bipolar reference is checked before negative clamping, so with both on the
					// range is symmetric. For example, a maximum of 1500 gives a minimum of -1500.
					if (bipolarReferenceEnable.Value.AsBool)
					{
						var speedFrequencyReference = new SpeedFrequencyReference();

						minimumValue = -speedFrequencyReference.Maximum(device);
					}
					else if (negReferenceClampEnable.Value.AsBool)
					{
						// Negative clamping without bipolar reference stops the range at zero.
						minimumValue = 0;
					}
					else
					{
						// With both flags off, SelectMotor2Parameters decides which minimum clamp
						// is used. If it cannot be read, the mode default stays.
						if (device?.Parameter("SelectMotor2Parameters") is IParameter selectM2Parameters
							&& selectM2Parameters.Value.StatusOk)
						{
							if (selectM2Parameters.Value.AsBool)
							{
								if (device?.Parameter("M2MinReferenceClamp") is IParameter m2MinReferenceClamp
									&& m2MinReferenceClamp.Value.StatusOk)
								{
									// Motor 2 selected: M2MinReferenceClamp is taken as is.
									minimumValue = m2MinReferenceClamp.Value.AsDecimal;
								}
								else
								{
									Log.Warn("Parameter M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
								}
							}
							else
							{
								if (device?.Parameter("MinReferenceClamp") is IParameter minReferenceClamp
									&& minReferenceClamp.Value.StatusOk)
								{
									// Motor 1 selected: MinReferenceClamp is taken as is.
									minimumValue = minReferenceClamp.Value.AsDecimal;
								}
								else
								{
									Log.Warn("Parameter MinimumReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
								}
							}
						}
						else
						{
							Log.Warn("Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
						}
					}
				}
				else
				{
					Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
				}
				// Runs after every flag path, including those that only logged a warning.
				if (mode.Value == GT8Mode.OpenLoop)
				{
					minimumValue.Clamp(0, -3000);
				}
				else if (mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
				{
					minimumValue.Clamp(0, -60000);
				}
			}
			return minimumValue;
		}

		public decimal Maximum(IDevice device)
		{
			// Both variables share one upper bound. The bipolar branch of Minimum negates this
			// same value.
			var speedFrequencyReference = new SpeedFrequencyReference();
			return speedFrequencyReference.Maximum(device);
		}
	}
}
