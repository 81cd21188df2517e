/*
 * Finds the lowest user speed or frequency reference, while the highest comes straight from
 * SpeedFrequencyReference in this namespace. The minimum starts at a mode default: -3000 for open
 * loop, -60000 for RFC-A or RFC-S, and 0 otherwise. For those three modes it is then replaced
 * according to the bipolar-reference and negative-clamp flags. Whenever a parameter cannot be
 * read, it falls back to the default and logs a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Properties;

using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS", 0, new int[] {12, 13, 14})]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
    {
        #region Constants, Fields and Indexers

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            decimal refValue = 0;
            // The mode is read once and drives both switches below.
            long mode = device.Mode.Value;
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    refValue = -3000;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    refValue = -60000;
                    break;
            }

            // The mode is tested again so that parameter reads happen only for the three known
            // modes. Other modes return the 0 set above.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    {
                        IParameter refClampOnEnable = device?.Parameter("NegReferenceClampEnable");
                        IParameter refBipolarEnable = device?.Parameter("BipolarReferenceEnable");
                        // Both flags have to be readable, even though the negative clamp flag is
                        // consulted only when bipolar reference is off.
                        if (refClampOnEnable != null && refClampOnEnable.Value.StatusOk && refBipolarEnable != null && refBipolarEnable.Value.StatusOk)
                        {
                            // Bipolar reference takes precedence over the clamp flag. The minimum
                            // becomes the mirror of the computed maximum, so a maximum of 1500
                            // gives -1500.
                            if (refBipolarEnable.Value.AsBool)
                            {
                                SpeedFrequencyReference x = new SpeedFrequencyReference();
                                refValue = -x.Maximum(device);
                            }
                            else if(refClampOnEnable.Value.AsBool)
                            {
                                // Since negative reference is not allowed, force a minimum of zero
                                refValue = 0; 
                            }
                            else
                            {
                                // This is reached only when bipolar reference and the negative
                                // clamp are both off. The minimum then comes from the selected
                                // motor setting's minimum clamp, used as read.
                                IParameter motor2Enabled = device?.Parameter("SelectMotor2Parameters");
                                if (motor2Enabled != null && motor2Enabled.Value.StatusOk)
                                {
                                    if (motor2Enabled.Value.AsBool)
                                    {
                                        IParameter minimumReferenceM2Clamp = device?.Parameter("M2MinReferenceClamp");
                                        if (minimumReferenceM2Clamp != null && minimumReferenceM2Clamp.Value.StatusOk)
                                        {
                                            // For example, if M2MinReferenceClamp reads -1200, the
                                            // minimum is -1200.
                                            refValue = minimumReferenceM2Clamp.Value.AsDecimal;
                                        }
                                        else
                                        {
                                            Log.Warn("Parameter M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                                        }
                                    }
                                    else
                                    {
                                        IParameter minimumReferenceClamp = device?.Parameter("MinReferenceClamp");
                                        if (minimumReferenceClamp != null && minimumReferenceClamp.Value.StatusOk)
                                        {
                                            refValue = minimumReferenceClamp.Value.AsDecimal;
                                        }
                                        else
                                        {
                                            Log.Warn("Parameter MinimumReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                                        }
                                    }
                                }
                                else
                                {
                                    Log.Warn("Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                                }
                            }
                        }
                        else
                        {
                            // This is logged when either flag is unreadable, in which case none of
                            // the branches above run.
                            Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                        }

                        // Check range ControlDefault
                        if (mode == GT8Mode.OpenLoop)
                        {
                            // Clamp receives 0 and the negative mode default (-3000 for open loop,
                            // -60000 for the RFC modes) after the branch logic has chosen the
                            // value.
                            refValue.Clamp(0, -3000);
                        }
                        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                        {
                            refValue.Clamp(0, -60000);
                        }

                        break;
                    }
            }

            return refValue;
        }

        public decimal Maximum(IDevice device)
        {
            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            // A new instance is created on each call. The HS reference class's only field is its
            // static logger, so no per-device data is kept between calls.
            return speedFrequencyReference.Maximum(device);
        }

        #endregion
    }
}
