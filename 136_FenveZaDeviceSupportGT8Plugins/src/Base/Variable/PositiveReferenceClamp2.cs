/*
 * Computes the range of VM_POSITIVE_REF_CLAMP2 with the same rules as clamp 1, but reading the P2
 * feedback parameters (P2DeviceType, P2LinearFeedback, P2LinearLinePitch, P2PolePitch,
 * P2RotaryLinesPerRev). RfcFbckMode is shared with clamp 1. The minimum is always 0. OpenLoop
 * gives 599, and RfcA/RfcS start at 33000 and derive a limit only when RfcFbckMode is at most 1
 * and every needed parameter exists with OK status. Failed reads log a warning and keep the
 * default. NegativeReferenceClamp2.Minimum negates this Maximum, so edits here shift that limit
 * too.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP2")]
    public class PositiveReferenceClamp2 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fixed at zero. The negative side is produced by NegativeReferenceClamp2.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        /// <summary>
        /// Chooses the mode default, then for the Rfc modes follows RfcFbckMode, P2DeviceType and
        /// the linear/rotary choice to one formula. Any failed read keeps 33000.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            
                // Stays 0 for a null device, a null mode or a mode other than OpenLoop, RfcA and
                // RfcS.
                decimal max = 0m;
                var mode = device?.Mode;
                if (mode != null)
                {
                    if (mode.Value == GT8Mode.OpenLoop)
                {
                    // OpenLoop uses a constant and skips the Clamp call at the end of the Rfc
                    // branch.
                    max = 599;
                }
                else
                {
                    if ((mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                    {
                        // Rfc default. It survives when RfcFbckMode is greater than 1, silently,
                        // or when any parameter below cannot be read, in which case a warning is
                        // logged.
                        max = 33000m;
                        var rfcFbckMode = device?.Parameter("RfcFbckMode");

                        if (rfcFbckMode != null && rfcFbckMode.Value.StatusOk)
                        {
                            // Only RfcFbckMode values of 1 or lower go on to the P2 feedback
                            // calculation.
                            if (rfcFbckMode.Value.AsInt <= 1)
                            {
                                var pDeviceType = device?.Parameter("P2DeviceType");
                                var pLinearFeedback = device?.Parameter("P2LinearFeedback");

                                // Both must exist with OK status. P2LinearFeedback true selects
                                // the linear table and false selects the rotary table.
                                if (pDeviceType != null && pDeviceType.Value.StatusOk && pLinearFeedback != null && pLinearFeedback.Value.StatusOk)
                                {
                                    var pDeviceConfig = pDeviceType.Value.AsInt;
                                    if (pLinearFeedback.Value.AsBool)
                                    {
                                        // Types 0, 3, 6, 7, 9, 11 and 12 use the full pitch
                                        // formula, types 1, 2, 4 and 5 use half, type 14 uses the
                                        // pole pitch, and others get 60000.
                                        switch (pDeviceConfig)
                                        {
                                            case 0:
                                            case 3:
                                            case 6:
                                            case 7:
                                            case 9:
                                            case 11:
                                            case 12:
                                                {
                                                    var P2LinearLinePitch =
                                                        device?.Parameter("P2LinearLinePitch");

                                                    if (P2LinearLinePitch != null && P2LinearLinePitch.Value.StatusOk)
                                                    {
                                                        // For example, a pitch of 40 gives 500000 / 40 =
                                                        // 12500. A pitch of 0 throws DivideByZeroException
                                                        // because this is decimal division.
                                                        max = 500000 / P2LinearLinePitch.Value.AsDecimal;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P2LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                                    }

                                                    break;
                                                }
                                            case 1:
                                            case 2:
                                            case 4:
                                            case 5:
                                                {
                                                    var P2LinearLinePitch =
                                                        device?.Parameter("P2LinearLinePitch");

                                                    if (P2LinearLinePitch != null && P2LinearLinePitch.Value.StatusOk)
                                                    {
                                                        // Half of the full formula: a pitch of 40 gives
                                                        // 6250.
                                                        max = (500000 / P2LinearLinePitch.Value.AsDecimal) / 2;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P2LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                                    }

                                                    break;
                                                }
                                            case 14:
                                                {
                                                    var P2PolePitch =
                                                        device?.Parameter("P2PolePitch");

                                                    if (P2PolePitch != null && P2PolePitch.Value.StatusOk)
                                                    {
                                                        // For example, a pole pitch of 24 gives 250 * 24 =
                                                        // 6000.
                                                        max = 250 * P2PolePitch.Value.AsDecimal;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P2PolePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                                    }

                                                    break;
                                                }
                                            default:
                                                {
                                                    // Unlisted linear types get 60000, above the 33000
                                                    // default.
                                                    max = 60000m;
                                                    break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        // Same type groups as the linear table, with 30000000
                                        // divided by the rotary lines per revolution.
                                        switch (pDeviceConfig)
                                        {
                                            case 0:
                                            case 3:
                                            case 6:
                                            case 7:
                                            case 9:
                                            case 11:
                                            case 12:
                                            {
                                                var P2RotaryLinesPerRev =
                                                    device?.Parameter("P2RotaryLinesPerRev");

                                                if (P2RotaryLinesPerRev != null && P2RotaryLinesPerRev.Value.StatusOk)
                                                {
                                                    // For example, 1024 lines gives 30000000 / 1024 =
                                                    // 29296.875. A count of 0 throws
                                                    // DivideByZeroException.
                                                    max = 30000000 / P2RotaryLinesPerRev.Value.AsDecimal;
                                                }
                                                else
                                                {
                                                    Log.Warn(
                                                        "Parameter P2RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                                }

                                                break;
                                            }
                                            case 1:
                                            case 2:
                                            case 4:
                                            case 5:
                                            {
                                                var P2RotaryLinesPerRev =
                                                    device?.Parameter("P2RotaryLinesPerRev");

                                                if (P2RotaryLinesPerRev != null && P2RotaryLinesPerRev.Value.StatusOk)
                                                {
                                                    // Halved: 1024 lines gives 14648.4375.
                                                    max = (30000000 / P2RotaryLinesPerRev.Value.AsDecimal) / 2;
                                                }
                                                else
                                                {
                                                    Log.Warn(
                                                        "Parameter P2RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                                }

                                                break;
                                            }

                                            case 14:
                                                {
                                                    // Rotary type 14 uses a fixed 30000 and reads no
                                                    // parameter.
                                                    max = 30000m;
                                                    break;
                                                }
                                            default:
                                                {
                                                    max = 60000m;
                                                    break;
                                                }
                                        }
                                    }
                                }
                                else
                                {
                                    Log.Warn(
                                        "Parameter P2DeviceType or P2LinearFeedback do not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");
                                }
                            }
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter RfcFbckMode does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP2, using default range");

                        }

                        // Reached on every RfcA/RfcS path with bounds 33000 and 0, whether or not
                        // the calculation above ran.
                        max.Clamp(33000, 0);
                    }
                }
                }
        
            return max;
        }
    }
}
