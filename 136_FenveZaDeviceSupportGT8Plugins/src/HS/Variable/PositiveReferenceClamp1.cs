/*
 * Works out the range of VM_POSITIVE_REF_CLAMP1. The minimum is fixed at 0, and the maximum
 * depends on the mode and, in RFC modes, on the position-1 feedback device. OpenLoop gives 3000.
 * RfcA and RfcS start at 60000, and when RfcFbckMode is at most 1 the value is derived from
 * P1DeviceType, P1LinearFeedback and a pitch or lines-per-revolution parameter.
 * NegativeReferenceClamp1 negates this maximum for its own minimum, so changes here move both
 * variables.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
	[DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP1", 0, new int[] { 12, 13, 14 })]
	public class PositiveReferenceClamp1 : IDeviceVariableExtension
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		// The lower bound is 0 in every mode.
		public decimal Minimum(IDevice device)
		{
			return 0;
		}

		public decimal Maximum(IDevice device)
		{
			decimal maximumValue = 0;

			if (device?.Mode is IMode mode)
			{
				// In OpenLoop no parameters are read, and 3000 is returned directly.
				if (mode.Value == GT8Mode.OpenLoop)
				{
					maximumValue = 3000;
				}
				else if (mode.Value == GT8Mode.RfcA || mode.Value == GT8Mode.RfcS)
				{
					maximumValue = 60000;

					// When RfcFbckMode is above 1, the feedback branch is skipped and 60000 is
					// kept with no warning.
					if (device?.Parameter("RfcFbckMode") is IParameter rfcFbckMode
						&& rfcFbckMode.Value.StatusOk)
					{
						if (rfcFbckMode.Value.AsInt <= 1)
						{
							// If the device type or linear flag cannot be read, the 60000 default
							// is kept and a warning is logged.
							if (device?.Parameter("P1DeviceType") is IParameter p1DeviceType
								&& device?.Parameter("P1LinearFeedback") is IParameter p1LinearFeedback
								&& p1DeviceType.Value.StatusOk && p1LinearFeedback.Value.StatusOk)
							{
								int deviceType = p1DeviceType.Value.AsInt;

								if (p1LinearFeedback.Value.AsBool)
								{
									// Linear feedback of these types divides 500000 by the line
									// pitch. For example, a pitch of 10 gives 50000. A pitch of 0
									// makes the decimal division throw DivideByZeroException.
									if (deviceType == 0 || deviceType == 3 || deviceType == 6 || deviceType == 7 || deviceType == 9 || deviceType == 11 || deviceType == 12)
									{
										if (device?.Parameter("P1LinearLinePitch") is IParameter p1LinearLinePitch
											&& p1LinearLinePitch.Value.StatusOk)
										{
											maximumValue = 500000 / p1LinearLinePitch.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P1LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
										}
									}
									else if (deviceType == 1 || deviceType == 2 || deviceType == 4 || deviceType == 5)
									{
										if (device?.Parameter("P1LinearLinePitch") is IParameter p1LinearLinePitch
											&& p1LinearLinePitch.Value.StatusOk)
										{
											// For these types the same quotient is halved. For
											// example, a pitch of 10 gives 500000 / 10 / 2 =
											// 25000.
											maximumValue = 500000 / p1LinearLinePitch.Value.AsDecimal / 2;
										}
										else
										{
											Log.Warn("Parameter P1LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
										}
									}
									else if (deviceType == 14)
									{
										if (device?.Parameter("P1PolePitch") is IParameter p1PolePitch
											&& p1PolePitch.Value.StatusOk)
										{
											// Device type 14 on linear feedback scales the pole
											// pitch by 250. For example, a pole pitch of 32 gives
											// 8000.
											maximumValue = 250 * p1PolePitch.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P1PolePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
										}
									}
									else
									{
										// Any linear device type not listed keeps the full 60000.
										maximumValue = 60000;
									}
								}
								else
								{
									// Rotary feedback uses the same device-type groups as the
									// linear branch above.
									if (deviceType == 0 || deviceType == 3 || deviceType == 6 || deviceType == 7 || deviceType == 9 || deviceType == 11 || deviceType == 12)
									{
										if (device?.Parameter("P1RotaryLinesPerRev") is IParameter p1RotaryLinesPerRev
											&& p1RotaryLinesPerRev.Value.StatusOk)
										{
											// Divides 30000000 by lines per revolution. For
											// example, 1024 lines gives 29296.875. A value of 0
											// throws DivideByZeroException.
											maximumValue = 30000000 / p1RotaryLinesPerRev.Value.AsDecimal;
										}
										else
										{
											Log.Warn("Parameter P1RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
										}
									}
									else if (deviceType == 1 || deviceType == 2 || deviceType == 4 || deviceType == 5)
									{
										if (device?.Parameter("P1RotaryLinesPerRev") is IParameter p1RotaryLinesPerRev
											&& p1RotaryLinesPerRev.Value.StatusOk)
										{
											// Half of the rotary quotient. For example, 1024 lines
											// gives 14648.4375.
											maximumValue = 30000000 / p1RotaryLinesPerRev.Value.AsDecimal / 2;
										}
										else
										{
											Log.Warn("Parameter P1RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
										}
									}
									else if (deviceType == 14)
									{
										// Device type 14 on rotary feedback is fixed at 30000, and
										// no parameter is read.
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
								Log.Warn("Parameter P1DeviceType or P1LinearFeedback do not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
							}
						}
					}
					else
					{
						Log.Warn("Parameter RfcFbckMode does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
					}
					// Runs after every RFC branch, including those that only logged a warning.
					// OpenLoop skips it.
					maximumValue.Clamp(60000, 0);
				}
			}
			return maximumValue;
		}
	}
}
