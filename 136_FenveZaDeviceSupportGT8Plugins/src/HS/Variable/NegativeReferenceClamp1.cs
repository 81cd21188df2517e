/*
 * Works out the allowed range of the VM_NEGATIVE_REF_CLAMP1 variable from the drive's mode and its
 * reference parameters. Both bounds start at 0, and 0 is returned for any mode other than
 * OpenLoop, RfcA or RfcS. The lower bound is the negated upper bound of PositiveReferenceClamp1
 * when negative clamping is enabled. The upper bound comes from MaxReferenceClamp only when
 * negative clamping and bipolar reference are both off. Parameters that cannot be read leave the
 * mode default and log a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
	[DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1", 0, new int[] { 12 ,13 ,14 })]
	public class NegativeReferenceClamp1 : IDeviceVariableExtension
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		// Returns 0 when the device or its mode is null, or when the mode is not one of the three
		// checked below.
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

					// If the flag is missing or its status is not OK, the mode default of -3000 or
					// -60000 is kept and a warning is logged. The warning text is the same for
					// both causes.
					if (device?.Parameter("NegReferenceClampEnable") is IParameter negReferenceClampEnable
						&& negReferenceClampEnable.Value.StatusOk)
					{
						if (negReferenceClampEnable.Value.AsBool)
						{
							var positiveReferenceClamp1 = new PositiveReferenceClamp1();

							// Mirrors the positive clamp. For example, if
							// PositiveReferenceClamp1.Maximum returns 25000, this becomes -25000.
							// That class keeps no instance state, so a fresh instance per call is
							// enough.
							minimumValue = -positiveReferenceClamp1.Maximum(device);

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
							// With negative clamping off, the lower bound is 0 and the range never
							// goes below zero.
							minimumValue = 0;
						}
					}
					else
					{
						Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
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

					// Both flags must be present with an OK status. Otherwise the default of 3000
					// or 60000 is kept.
					if (device?.Parameter("NegReferenceClampEnable") is IParameter negReferenceClampEnable
						&& device?.Parameter("BipolarReferenceEnable") is IParameter bipolarReferenceEnable
						&& negReferenceClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
					{
						// MaxReferenceClamp sets the bound only when both flags are off. If either
						// is on, the maximum is 0.
						if (!negReferenceClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
						{
							if (device?.Parameter("MaxReferenceClamp") is IParameter maximumReferenceClamp
								&& maximumReferenceClamp.Value.StatusOk)
							{
								maximumValue = maximumReferenceClamp.Value.AsDecimal;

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
								// Here the default of 3000 or 60000 set above is returned.
								Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
							}
						}
						else
						{
							maximumValue = 0;
						}
					}
					else
					{
						Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
					}
				}
			}
			return maximumValue;
		}
	}
}
