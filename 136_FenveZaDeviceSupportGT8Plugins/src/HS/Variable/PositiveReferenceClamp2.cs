/*
 * Works out the range of VM_POSITIVE_REF_CLAMP2 in the same way as the first positive clamp, but
 * from the position-2 feedback parameters (P2DeviceType, P2LinearFeedback, P2LinearLinePitch,
 * P2PolePitch, P2RotaryLinesPerRev). The minimum is always 0. OpenLoop gives a maximum of 3000.
 * RFC modes start at 60000, and when RfcFbckMode is at most 1 they derive a speed limit from the
 * feedback device. NegativeReferenceClamp2 builds its lower bound from this maximum.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
	[DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP2", 0, new int[] { 12, 13, 14 })]
	public class PositiveReferenceClamp2 : IDeviceVariableExtension
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		// The lower bound is fixed at 0 whatever the device state.
		public decimal Minimum(IDevice device)
		{
			return 0;
		}

		public decimal Maximum(IDevice device)
		{
			decimal maximumValue = 0;

			if (device?.Mode is IMode mode)
			{
				if (mode.Value == GT8Mode.OpenLoop)
				{
					// The OpenLoop ceiling needs no parameter lookup.
					maximumValue = 3000;
				}
				else if (mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
				{
					maximumValue = 60000;

					if (device?.Parameter("RfcFbckMode") is IParameter rfcFbckMode
						&& rfcFbckMode.Value.StatusOk)
					{
						// Feedback-based limits apply only when RfcFbckMode is 0 or 1. Higher
						// values keep 60000 silently.
						if (rfcFbckMode.Value.AsInt <= 1)
						{
							// Both position-2 type parameters must read OK. Otherwise 60000
							// remains and a warning is logged.
							if (device?.Parameter("P2DeviceType") is IParameter p2DeviceType
								&& device?.Parameter("P2LinearFeedback") is IParameter p2LinearFeedback
								&& p2DeviceType.Value.StatusOk && p2LinearFeedback.Value.StatusOk)
							{
								int deviceType = p2DeviceType.Value.AsInt;

								if (p2LinearFeedback.Value.AsBool)
								{
									if (deviceType == 0 || deviceType == 3 || deviceType == 6 || deviceType == 7 || deviceType == 9 || deviceType == 11 || deviceType == 12)
									{
										if (device?.Parameter("P2LinearLinePitch") is IParameter p2LinearLinePitch
											&& p2LinearLinePitch.Value.StatusOk)
										{
											// Divides 500000 by the line pitch. For example, a
											// pitch of 20 gives 25000. A zero pitch throws
											// DivideByZeroException.
											maximumValue = 500000 / p2LinearLinePitch.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P2LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
										}
									}
									else if (deviceType == 1 || deviceType == 2 || deviceType == 4 || deviceType == 5)
									{
										if (device?.Parameter("P2LinearLinePitch") is IParameter p2LinearLinePitch
											&& p2LinearLinePitch.Value.StatusOk)
										{
											// Halves the linear quotient for this group. For
											// example, a pitch of 20 gives 12500.
											maximumValue = 500000 / p2LinearLinePitch.Value.AsDecimal / 2;
										}
										else
										{
											Log.Warn("Parameter P2LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
										}
									}
									else if (deviceType == 14)
									{
										if (device?.Parameter("P2PolePitch") is IParameter p2PolePitch
											&& p2PolePitch.Value.StatusOk)
										{
											// Multiplies the pole pitch by 250. For example, a
											// pole pitch of 100 gives 25000.
											maximumValue = 250 * p2PolePitch.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P2PolePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
										}
									}
									else
									{
										// Device types outside the listed groups keep 60000.
										maximumValue = 60000;
									}
								}
								else
								{
									if (deviceType == 0 || deviceType == 3 || deviceType == 6 || deviceType == 7 || deviceType == 9 || deviceType == 11 || deviceType == 12)
									{
										if (device?.Parameter("P2RotaryLinesPerRev") is IParameter p2RotaryLinesPerRev
											&& p2RotaryLinesPerRev.Value.StatusOk)
										{
											// Divides 30000000 by lines per revolution. For
											// example, 4096 lines gives 7324.21875. Zero lines
											// throws DivideByZeroException.
											maximumValue = 30000000 / p2RotaryLinesPerRev.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P2RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
										}
									}
									else if (deviceType == 1 || deviceType == 2 || deviceType == 4 || deviceType == 5)
									{
										if (device?.Parameter("P2RotaryLinesPerRev") is IParameter p2RotaryLinesPerRev
											&& p2RotaryLinesPerRev.Value.StatusOk)
										{
											// Halves the rotary result. For example, 4096 lines
											// gives 3662.109375.
											maximumValue = 30000000 / p2RotaryLinesPerRev.Value.AsDecimal / 2;
										}
										else
										{
											Log.Warn("Parameter P2RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
										}
									}
									else if (deviceType == 14)
									{
										// A fixed 30000 is used for rotary device type 14.
										maximumValue = 30000;
									}
									else
									{
										maximumValue = 60000;
									}
								}
							}
							else
							{
								Log.Warn("Parameter P2DeviceType or P2LinearFeedback do not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
							}
						}
					}
					else
					{
						Log.Warn("Parameter RfcFbckMode does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
					}
					// Reached on every RfcA or RfcS path, whether or not a parameter lookup
					// failed.
					maximumValue.Clamp(60000, 0);
				}
			}
			return maximumValue;
		}
	}
}
