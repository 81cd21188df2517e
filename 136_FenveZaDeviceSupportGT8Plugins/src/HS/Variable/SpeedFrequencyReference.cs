/*
 * Works out the largest speed or frequency reference magnitude for the drive and uses its negation
 * as the minimum. A mode-based default is set first: 3000 for open loop, 60000 for RFC-A and
 * RFC-S, and 0 otherwise. For those three modes the device's reference clamp parameters then
 * refine it, and which clamps are read depends on two flags: whether the negative reference clamp
 * is enabled and whether motor 2 parameters are selected. Whenever a needed parameter is missing
 * or its status is not OK, a warning is logged and the default stays.
 */
using System;

using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Properties;

using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF", 0, new int[] {12, 13, 14})]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        #region Constants, Fields and Indexers

        // A class-wide logger, used only for the fallback warnings below.
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            // For example, with the negative clamp disabled and MaxReferenceClamp reading 1500,
            // Maximum gives 1500 and this returns -1500.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal refValue = 0;
            long mode = device.Mode.Value;
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    refValue = 3000;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    refValue = 60000;
                    break;
            }

            // The mode is switched on a second time so that the parameter lookups run only for the
            // three known modes. Any other mode returns the 0 set above.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    {
                        IParameter refClampOnEnable = device?.Parameter("NegReferenceClampEnable");
                        IParameter motor2Enabled = device?.Parameter("SelectMotor2Parameters");
                        // Both flags must be readable before either one is used. If one fails,
                        // neither branch runs and the mode default is kept.
                        if (refClampOnEnable != null && refClampOnEnable.Value.StatusOk && motor2Enabled != null && motor2Enabled.Value.StatusOk)
                        {
                            // With the negative clamp enabled, the result is the larger absolute
                            // value of the two clamp parameters, so a wider negative clamp still
                            // widens the symmetric range.
                            if (refClampOnEnable.Value.AsBool)
                            {
                                if (motor2Enabled.Value.AsBool)
                                {
                                    IParameter maximumReferenceM2Clamp = device?.Parameter("M2MinReferenceClamp");
                                    IParameter negativeReferenceM2Clamp = device?.Parameter("M2MaxReferenceClamp");
                                    if (maximumReferenceM2Clamp != null && maximumReferenceM2Clamp.Value.StatusOk && negativeReferenceM2Clamp != null && negativeReferenceM2Clamp.Value.StatusOk)
                                    {
                                        // For example, if the two clamp readings are -1800 and
                                        // 1200, the result is 1800. When the magnitudes are equal,
                                        // the else branch yields that same number.
                                        if (Math.Abs(negativeReferenceM2Clamp.Value.AsDecimal) > Math.Abs(maximumReferenceM2Clamp.Value.AsDecimal))
                                        {
                                            refValue = Math.Abs(negativeReferenceM2Clamp.Value.AsDecimal);
                                        }
                                        else
                                        {
                                            refValue = Math.Abs(maximumReferenceM2Clamp.Value.AsDecimal);
                                        }
                                    }
                                    else
                                    {
                                       Log.Warn("Parameter M2MinReferenceClamp or M2MaxReferenceClamp do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                                    }
                                }
                                else
                                {
                                    IParameter maximumReferenceClamp = device?.Parameter("MinReferenceClamp");
                                    IParameter negativeReferenceClamp = device?.Parameter("MaxReferenceClamp");
                                    if (maximumReferenceClamp != null && maximumReferenceClamp.Value.StatusOk && negativeReferenceClamp != null && negativeReferenceClamp.Value.StatusOk)
                                    {
                                        if (Math.Abs(negativeReferenceClamp.Value.AsDecimal) > Math.Abs(maximumReferenceClamp.Value.AsDecimal))
                                        {
                                            refValue = Math.Abs(negativeReferenceClamp.Value.AsDecimal);
                                        }
                                        else
                                        {
                                            refValue = Math.Abs(maximumReferenceClamp.Value.AsDecimal);
                                        }
                                    }
                                    else
                                    {
                                        Log.Warn("Parameter MinimumReferenceClamp or MaxReferenceClamp do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                                    }
                                }
                            }
                            else
                            {
                                // With the negative clamp off, only the maximum clamp for the
                                // selected motor setting is used, taken as read with its sign.
                                if (motor2Enabled.Value.AsBool)
                                {
                                    IParameter maximumReferenceM2Clamp = device?.Parameter("M2MaxReferenceClamp");
                                    if (maximumReferenceM2Clamp != null && maximumReferenceM2Clamp.Value.StatusOk)
                                    {
                                        // The M2 parameter applies when motor 2 parameters are
                                        // selected; otherwise the branch below reads the
                                        // unprefixed parameter the same way.
                                        refValue = maximumReferenceM2Clamp.Value.AsDecimal;
                                    }
                                    else
                                    {
                                       Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                                    }
                                }
                                else
                                {
                                    IParameter maximumReferenceClamp = device?.Parameter("MaxReferenceClamp");
                                    if (maximumReferenceClamp != null && maximumReferenceClamp.Value.StatusOk)
                                    {
                                        refValue = maximumReferenceClamp.Value.AsDecimal;
                                    }
                                    else
                                    {
                                        Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This warning covers only the two flag parameters; the warnings
                            // inside the branches cover the individual clamp parameters.
                            Log.Warn("Parameter NegReferenceClampEnable or SelectMotor2Parameters do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                        }

                        // Check range ControlDefault
                        if (mode == GT8Mode.OpenLoop)
                        {
                            // The same figures as the defaults, 3000 for open loop and 60000 for
                            // the RFC modes, are passed to Clamp after the parameter-driven value
                            // has been chosen.
                            refValue.Clamp(0, 3000);
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            refValue.Clamp(0, 60000);
                        }

                        break;
                    }
            }

            return refValue;
        }

        #endregion
    }
}
