/*
 * Computes the lower and upper limits of the VM_NEGATIVE_REF_CLAMP1 device variable from the drive
 * mode and a few drive parameters. Both methods act only in OpenLoop, RfcA and RfcS modes. A null
 * device, a null mode or any other mode yields 0. Each method starts from a mode default (599 for
 * OpenLoop, 33000 for the Rfc modes, negated for Minimum) and overrides it only when the enable
 * parameters it needs can be read. Minimum calls PositiveReferenceClamp1.Maximum, so its negative
 * limit mirrors that variable's positive limit. No state is kept between calls, and every call
 * re-reads the parameters.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1")]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lower bound of the variable. It is the negated clamp-1 positive limit when the negative
        /// clamp is enabled, 0 when it is disabled, and the mode default when the enable flag
        /// cannot be read.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            
                // Returned unchanged for a null device, a null mode, or a mode other than
                // OpenLoop, RfcA and RfcS.
                decimal minimum = 0m;
                var mode = device?.Mode;
                bool negativeReferenceClampEnable;
                if (mode != null)
                {

                    if ((mode.Value == GT8Mode.OpenLoop) || (mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                    {

                        if (mode.Value == GT8Mode.OpenLoop)
                        {
                        minimum = -599m;
                        }
                        else
                        {
                            if ((mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                            {

                            minimum = -33000;
                            }
                        }
                    
                
                        // The flag is used only when the parameter exists and its status is OK.
                        // Otherwise the warning below is logged and the mode default of -599 or
                        // -33000 is returned.
                        var negRefClampEnable = device?.Parameter("NegReferenceClampEnable");
                        if (negRefClampEnable != null && negRefClampEnable.Value.StatusOk)
                        {
                            negativeReferenceClampEnable = negRefClampEnable.Value.AsBool;
                            if (negativeReferenceClampEnable == true)
                            {
                                // Mirrors the positive limit. For example, a
                                // PositiveReferenceClamp1 maximum of 25000 gives a minimum of
                                // -25000. A fresh instance per call is enough, because that class
                                // keeps no instance state.
                                var posRefClamp1extension = new PositiveReferenceClamp1();
                                minimum = -posRefClamp1extension.Maximum(device);

                                // The bounds passed to Clamp for each mode are the same magnitudes
                                // as the defaults set above.
                                if (mode.Value == GT8Mode.OpenLoop)
                                {
                                    minimum.Clamp(0, -599);
                                }
                                else
                                {
                                    minimum.Clamp(0, -33000);
                                }
                            }
                            else
                            {
                                // With the negative clamp disabled, the lower limit is pinned to
                                // zero whatever the positive limit is.
                                minimum = 0m;
                            }
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
                        }
                    }
                }
        return minimum;
        }

        /// <summary>
        /// Upper bound of the variable. It departs from the mode default only when both enable
        /// parameters are readable, and it is 0 if either of them is true.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            
                // Returned as 0 for a null device, a null mode or any mode outside the three
                // handled below.
                decimal Maximum = 0m;
                var mode = device?.Mode;
                bool negativeReferenceClampEnable;
                bool bipolarReferenceEnable;
                if (mode != null)
                {
                   
                    if ((mode.Value == GT8Mode.OpenLoop) || (mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                    {
                    
                        if (mode.Value == GT8Mode.OpenLoop)
                    {
                        Maximum = 599m;
                    }
                    else
                    {
                        if ((mode.Value == GT8Mode.RfcA) || (mode.Value == GT8Mode.RfcS))
                        {
                            Maximum = 33000;
                        }
                    }
                        // Both NegReferenceClampEnable and BipolarReferenceEnable must exist with
                        // OK status. If either fails, the warning below is logged and the default
                        // of 599 or 33000 is kept.
                        var negRefClampEnable = device?.Parameter("NegReferenceClampEnable");
                        var bipolarRefEnable = device?.Parameter("BipolarReferenceEnable");
                        
                        if (negRefClampEnable != null && negRefClampEnable.Value.StatusOk && bipolarRefEnable != null && bipolarRefEnable.Value.StatusOk)
                        {
                            negativeReferenceClampEnable = negRefClampEnable.Value.AsBool;
                            bipolarReferenceEnable = bipolarRefEnable.Value.AsBool;
                            // Only when neither the negative clamp nor bipolar reference is
                            // enabled does MaxReferenceClamp decide the limit. If either flag is
                            // enabled, the result is 0.
                            if (negativeReferenceClampEnable == false && bipolarReferenceEnable == false)
                            {
                                var maxReferenceClamp = device?.Parameter("MaxReferenceClamp");

                                if (maxReferenceClamp != null && maxReferenceClamp.Value.StatusOk)
                                {
                                    // Copied straight from the parameter; for example, a
                                    // MaxReferenceClamp of 1500 gives 1500. If the parameter is
                                    // missing or not OK, the mode default remains.
                                    Maximum = maxReferenceClamp.Value.AsDecimal;

                                    if (mode.Value == GT8Mode.OpenLoop)
                                    {
                                        Maximum.Clamp(599, 0);
                                    }
                                    else
                                    {
                                        Maximum.Clamp(33000, 0);
                                    }
                                }
                                else
                                {
                                    Log.Warn(
                                        "Parameter MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
                                }
                            }
                            else
                            {
                                Maximum=0;
                            
                            }
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
                        }
                    }
                }
            return Maximum;
        
        }
    
    
    }
}
