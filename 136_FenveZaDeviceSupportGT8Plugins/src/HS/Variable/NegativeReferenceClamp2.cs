/*
 * Works out the allowed range of VM_NEGATIVE_REF_CLAMP2, using the same logic as the first
 * negative clamp but reading the second set of sources. The lower bound mirrors
 * PositiveReferenceClamp2.Maximum when negative clamping is enabled, and is 0 when it is disabled.
 * The upper bound is read from M2MaxReferenceClamp only when negative clamping and bipolar
 * reference are both off, and is 0 otherwise. Modes other than OpenLoop, RfcA and RfcS give 0 for
 * both bounds.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
	[DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP2", 0, new int[] { 12, 13, 14 })]
	public class NegativeReferenceClamp2 : IDeviceVariableExtension
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		// Gives 0 when the device or mode is null, or when the mode is outside the three handled
		// here.
		public decimal Minimum(IDevice device)
		{
			decimal minimumValue = 0;

			if (device?.Mode is IMode mode)
			{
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

					// An unreadable flag keeps the mode default of -3000 or -60000 and logs a
					// warning.
					if (device?.Parameter("NegReferenceClampEnable") is IParameter negReferenceClampEnable
						&& negReferenceClampEnable.Value.StatusOk)
					{
						if (negReferenceClampEnable.Value.AsBool)
						{
							var positiveReferenceClamp2 = new PositiveReferenceClamp2();

							// Negates the second positive clamp's maximum. For example, a maximum
							// of 8000 gives a minimum of -8000.
							minimumValue = -positiveReferenceClamp2.Maximum(device);

							if (mode.Value == GT8Mode.OpenLoop)
							{
								minimumValue.Clamp(0, -3000);
							}
							else
							{
								minimumValue.Clamp(0, -60000);
							}
						}
						else
						{
							// When negative clamping is disabled, zero is the lowest allowed
							// value.
							minimumValue = 0;
						}
					}
					else
					{
						Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
					}
				}
			}
			return minimumValue;
		}

		public decimal Maximum(IDevice device)
		{
			decimal maximumValue = 0;

			if (device?.Mode is IMode mode)
			{
				if (mode.Value == GT8Mode.OpenLoop || mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
				{
					if (mode.Value == GT8Mode.OpenLoop)
					{
						maximumValue = 3000;
					}
					else if (mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
					{
						maximumValue = 60000;
					}

					// Both NegReferenceClampEnable and BipolarReferenceEnable must read OK before
					// M2MaxReferenceClamp is consulted. Otherwise the default of 3000 or 60000
					// stands.
					if (device?.Parameter("NegReferenceClampEnable") is IParameter negReferenceClampEnable
						&& device?.Parameter("BipolarReferenceEnable") is IParameter bipolarReferenceEnable
						&& negReferenceClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
					{
						// Either flag being on gives an upper bound of 0. Only when both are off
						// does the motor 2 maximum clamp apply.
						if (!negReferenceClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
						{
							if (device?.Parameter("M2MaxReferenceClamp") is IParameter m2MaximumReferenceClamp
								&& m2MaximumReferenceClamp.Value.StatusOk)
							{
								maximumValue = m2MaximumReferenceClamp.Value.AsDecimal;

								if (mode.Value == GT8Mode.OpenLoop)
								{
									maximumValue.Clamp(3000, 0);
								}
								else
								{
									maximumValue.Clamp(60000, 0);
								}
							}
							else
							{
								// Leaves the mode default in place when M2MaxReferenceClamp cannot
								// be read.
								Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
							}
						}
						else
						{
							maximumValue = 0;
						}
					}
					else
					{
						Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
					}
				}
			}
			return maximumValue;
		}
	}
}
