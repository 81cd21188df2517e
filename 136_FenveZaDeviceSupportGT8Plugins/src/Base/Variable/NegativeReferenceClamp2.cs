/*
 * Computes the VM_NEGATIVE_REF_CLAMP2 limits with the same rules as the clamp 1 variable, but
 * wired to the second set of sources. The negative limit mirrors PositiveReferenceClamp2.Maximum,
 * and the upper limit comes from M2MaxReferenceClamp. Only OpenLoop, RfcA and RfcS are handled. A
 * null device, a null mode or another mode returns 0 from both methods. Mode defaults are ±599 for
 * OpenLoop and ±33000 for the Rfc modes, and they stay in place whenever a needed parameter is
 * missing or its status is not OK, in which case a warning is logged.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP2")]
    public class NegativeReferenceClamp2 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lower bound. It is the negated clamp-2 positive limit if NegReferenceClampEnable is
        /// true, 0 if it is false, and the mode default if the flag cannot be read.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            
                // Stays 0 unless the mode is OpenLoop, RfcA or RfcS.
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
               
                        // The flag must exist with OK status. Otherwise a warning is logged and
                        // -599 or -33000 is returned according to the mode.
                        var negRefClampEnable = device?.Parameter("NegReferenceClampEnable");
                       if (negRefClampEnable != null && negRefClampEnable.Value.StatusOk)
                       {
                           negativeReferenceClampEnable = negRefClampEnable.Value.AsBool;
                           if (negativeReferenceClampEnable == true)
                           {
                                // Negates the clamp-2 positive limit. For example, a
                                // PositiveReferenceClamp2 maximum of 12500 gives -12500.
                                var posRefClamp2extension = new PositiveReferenceClamp2();
                                minimum = -posRefClamp2extension.Maximum(device);
                                // The Clamp bounds per mode match the defaults assigned above.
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
                               // A disabled negative clamp fixes the lower limit at zero.
                               minimum = 0m;
                           }
                       }
                       else
                       {
                           Log.Warn(
                               "Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
                       }
                   }
               }


                return minimum;
        }

        /// <summary>
        /// Upper bound. It follows M2MaxReferenceClamp only when both enable flags read false, is 0
        /// when either reads true, and keeps the mode default when a flag is unreadable.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
       
            
                // 0 for a null device, a null mode or a mode other than the three handled below.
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

                        // Both flags must exist with OK status. If either does not, the warning
                        // below is logged and 599 or 33000 is kept.
                        var negRefClampEnable = device?.Parameter("NegReferenceClampEnable");
                        var bipolarRefEnable = device?.Parameter("BipolarReferenceEnable");

                        if (negRefClampEnable != null && negRefClampEnable.Value.StatusOk && bipolarRefEnable != null && bipolarRefEnable.Value.StatusOk)
                        {
                            negativeReferenceClampEnable = negRefClampEnable.Value.AsBool;
                            bipolarReferenceEnable = bipolarRefEnable.Value.AsBool;
                            // Either flag being true forces the upper limit to 0. Only when both
                            // are false is M2MaxReferenceClamp consulted.
                            if (negativeReferenceClampEnable == false && bipolarReferenceEnable == false)
                            {
                                var m2MaxReferenceClamp = device?.Parameter("M2MaxReferenceClamp");

                                if (m2MaxReferenceClamp != null && m2MaxReferenceClamp.Value.StatusOk)
                                {
                                    // Taken as read; for example, an M2MaxReferenceClamp of 1500
                                    // gives 1500. If it is missing or not OK, the mode default
                                    // stays.
                                    Maximum = m2MaxReferenceClamp.Value.AsDecimal;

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
                                        "Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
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
                                "Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
                        }
                    }
                }
            return Maximum;
        }
    }
}
