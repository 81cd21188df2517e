/*
 * Computes the range of VM_POSITIVE_REF_CLAMP1. The minimum is always 0, and the maximum depends
 * on the drive mode and the P1 feedback device settings. OpenLoop gives a fixed 599. RfcA and RfcS
 * start from 33000 and, when RfcFbckMode is at most 1, derive a limit from P1DeviceType,
 * P1LinearFeedback and either a line pitch, a pole pitch or a lines-per-revolution count. Missing
 * or non-OK parameters log a warning and leave the 33000 default. NegativeReferenceClamp1 and
 * PositiveReferenceClamp call this Maximum, so changing it also moves their limits.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP1")]
    public class PositiveReferenceClamp1 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The positive clamp never reaches below zero. The negative side comes from
        /// NegativeReferenceClamp1.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        /// <summary>
        /// Picks a mode default, then for the Rfc modes walks RfcFbckMode, device type and
        /// linear/rotary choice to a formula. Each missing input stops the walk and keeps 33000.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            
                // Returned as 0 for a null device, a null mode, and any mode other than OpenLoop,
                // RfcA and RfcS.
                decimal max = 0m;
                var mode = device?.Mode;
                if (mode != null)
                {
                    if (mode.Value == GT8Mode.OpenLoop)
                {
                    // OpenLoop needs no parameter lookups and is not passed through the Clamp call
                    // below.
                    max = 599m;
                }
                else
                {
                    if ((mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                    {
                        // Default for the Rfc modes. It is kept when RfcFbckMode is above 1, which
                        // logs no warning, and when any parameter read below fails, which does log
                        // one.
                        max = 33000m;
                        var rfcFbckMode = device?.Parameter("RfcFbckMode");

                        if (rfcFbckMode != null && rfcFbckMode.Value.StatusOk)
                        {
                            // Values of 1 or less, including 0 and negatives, lead into the P1
                            // feedback calculation.
                            if (rfcFbckMode.Value.AsInt <= 1)
                            {
                                var pDeviceType = device?.Parameter("P1DeviceType");
                                var pLinearFeedback = device?.Parameter("P1LinearFeedback");

                                // Both parameters must exist with OK status. A true
                                // P1LinearFeedback selects the linear table and false selects the
                                // rotary table.
                                if (pDeviceType != null && pDeviceType.Value.StatusOk && pLinearFeedback != null && pLinearFeedback.Value.StatusOk)
                                {
                                    var pDeviceConfig = pDeviceType.Value.AsInt;
                                    if (pLinearFeedback.Value.AsBool)
                                    {
                                        // Device types fall into groups. Types 0, 3, 6, 7, 9, 11
                                        // and 12 use the full pitch formula, types 1, 2, 4 and 5
                                        // use half of it, type 14 uses the pole pitch, and any
                                        // other value gets a fixed 60000.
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
                                                    var P1LinearLinePitch =
                                                        device?.Parameter("P1LinearLinePitch");

                                                    if (P1LinearLinePitch != null && P1LinearLinePitch.Value.StatusOk)
                                                    {
                                                        // Decimal division, so a pitch of 0 throws
                                                        // DivideByZeroException. For example, a pitch of 20
                                                        // gives 500000 / 20 = 25000.
                                                        max = 500000 / P1LinearLinePitch.Value.AsDecimal;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P1LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                                    }

                                                    break;
                                                }
                                            case 1:
                                            case 2:
                                            case 4:
                                            case 5:
                                                {
                                                    var P1LinearLinePitch =
                                                        device?.Parameter("P1LinearLinePitch");

                                                    if (P1LinearLinePitch != null && P1LinearLinePitch.Value.StatusOk)
                                                    {
                                                        // The same formula halved: a pitch of 20 gives 25000
                                                        // / 2 = 12500.
                                                        max = (500000 / P1LinearLinePitch.Value.AsDecimal) / 2;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P1LinearLinePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                                    }

                                                    break;
                                                }
                                            case 14:
                                                {
                                                    var P1PolePitch =
                                                        device?.Parameter("P1PolePitch");

                                                    if (P1PolePitch != null && P1PolePitch.Value.StatusOk)
                                                    {
                                                        // Grows linearly with pole pitch; for example, 32
                                                        // gives 250 * 32 = 8000.
                                                        max = 250 * P1PolePitch.Value.AsDecimal;
                                                    }
                                                    else
                                                    {
                                                        Log.Warn(
                                                            "Parameter P1PolePitch does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                                    }

                                                    break;
                                                }
                                            default:
                                                {
                                                    // Unlisted linear device types get 60000, which is
                                                    // larger than the 33000 Rfc default.
                                                    max = 60000m;
                                                    break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        // Rotary feedback uses the same device-type groups as the
                                        // linear table but divides 30000000 by the lines per
                                        // revolution.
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
                                                var P1RotaryLinesPerRev =
                                                    device?.Parameter("P1RotaryLinesPerRev");

                                                if (P1RotaryLinesPerRev != null && P1RotaryLinesPerRev.Value.StatusOk)
                                                {
                                                    // For example, 4096 lines gives 30000000 / 4096 =
                                                    // 7324.21875. A count of 0 throws
                                                    // DivideByZeroException.
                                                    max = 30000000 / P1RotaryLinesPerRev.Value.AsDecimal;
                                                }
                                                else
                                                {
                                                    Log.Warn(
                                                        "Parameter P1RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                                }

                                                break;
                                            }
                                            case 1:
                                            case 2:
                                            case 4:
                                            case 5:
                                            {
                                                var P1RotaryLinesPerRev =
                                                    device?.Parameter("P1RotaryLinesPerRev");

                                                if (P1RotaryLinesPerRev != null && P1RotaryLinesPerRev.Value.StatusOk)
                                                {
                                                    // Halved: 4096 lines gives 3662.109375.
                                                    max = (30000000 / P1RotaryLinesPerRev.Value.AsDecimal)/2;
                                                }
                                                else
                                                {
                                                    Log.Warn(
                                                        "Parameter P1RotaryLinesPerRev does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                                }

                                                break;
                                            }

                                            case 14:
                                                {
                                                    // Rotary type 14 reads no parameter and uses a fixed
                                                    // 30000.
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
                                        "Parameter P1DeviceType or P1LinearFeedback do not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");
                                }
                            }
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter RfcFbckMode does not exist, cannot evaluate VM_POSITIVE_REF_CLAMP1, using default range");

                        }

                        // Every RfcA/RfcS path reaches this call with bounds 33000 and 0,
                        // including paths that logged a warning or skipped the calculation.
                        max.Clamp(33000, 0);
                    }
                }
                }
        
            return max;
        }
    }
}
