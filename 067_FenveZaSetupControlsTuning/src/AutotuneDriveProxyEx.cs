/*
 * Reads and writes autotune-related drive parameters through IDriveProxy extension methods, picks
 * an autotune or inertia test type from the drive's modes, and lists the parameters a given test
 * is expected to change. Every read and write helper first checks the proxy's BaseDevice with
 * IsGt8 and throws NotSupportedException for any other device, so callers get an exception rather
 * than a false or default result. The type choosers return a T_AUTOTUNE value cast to int, or 0
 * when no rule matches. GetAutotuneParameters returns null instead of an empty list when the
 * device's Mode and the test have no entry.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Tuning.Properties;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Tuning;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;


namespace FenveZa.Setup.Controls.Tuning
{
    /// <summary>
    /// Holds only extension methods and keeps no state, so every call goes straight to the proxy or
    /// device passed in.
    /// </summary>
    internal static class AutotuneDriveProxyEx
    {
        #region public methods

        /// <summary>
        /// Returns the drive's reading of (10, 65) only when IsGt8 accepts the base device; a null
        /// device, or one whose classifier family is not 0, gets NotSupportedException.
        /// </summary>
        internal static PValue ReadAutotuneActive(this IDriveProxy proxy)
        {
            if (IsGt8(proxy.BaseDevice))
                return proxy.ReadParameter(10, 65);
                
            throw new NotSupportedException(SR.AutotuneErrorOnlyGT8Supported);
        }

        /// <summary>
        /// Uses the same guard as ReadAutotuneActive; the bool is whatever WriteParameter returns
        /// for (5, 13), and an unsupported device throws rather than returning false.
        /// </summary>
        internal static bool WriteMinimalMovementPhasingTestMode( this IDriveProxy proxy, PValue value)
        {
            if (IsGt8(proxy.BaseDevice))
                return proxy.WriteParameter(5, 13, value);
                   
            throw new NotSupportedException(SR.AutotuneErrorOnlyGT8Supported);
        }
        /// <summary>
        /// Writes (5, 12) under the same guard; this is a different parameter number from the one
        /// written just above.
        /// </summary>
        internal static bool WriteAutotune(this IDriveProxy proxy, PValue value)
        {
            if (IsGt8(proxy.BaseDevice))
                return proxy.WriteParameter(5, 12, value);
                                      
            throw new NotSupportedException(SR.AutotuneErrorOnlyGT8Supported);
        }

        /// <summary>
        /// WriteRampMode and ReadRampMode address the same (2, 4) pair, so a value read by one can
        /// be written back unchanged by the other.
        /// </summary>
        internal static bool WriteRampMode(this IDriveProxy proxy, PValue value)
        {
            if (IsGt8(proxy.BaseDevice))
                return proxy.WriteParameter(2, 4, value);

            throw new NotSupportedException(SR.AutotuneErrorOnlyGT8Supported);
        }

        internal static PValue ReadRampMode(this IDriveProxy proxy)
        {
            if (IsGt8(proxy.BaseDevice))
                return proxy.ReadParameter(2, 4);

            throw new NotSupportedException(SR.AutotuneErrorOnlyGT8Supported);
        }

        
        /// <summary>
        /// Reads the drive mode and feedback mode through the proxy and passes their values to
        /// BestAutoTuneFromModes; a null feedback value is handled there.
        /// </summary>
        internal static int DetermineBestAutotuneType(this IDriveProxy proxy)
        {
            var driveMode = proxy.ReadDriveMode();
            PValue feedbackMode = proxy.ReadFeedbackMode();

            return BestAutoTuneFromModes(driveMode.Value, feedbackMode.Value);
        }

        
        /// <summary>
        /// Drive modes 1 and 5 always give the rotating test. Mode 2 gives rotating for feedback 0
        /// to 3. Mode 3 gives rotating for feedback 0 or 2 and stationary for 1 or 3. For example,
        /// driveMode 3 with feedbackMode 1 selects T_AUTO_STATIONARY_VECTORS_tABCBD510, while
        /// driveMode 3 with a null feedbackMode, driveMode 4, or feedbackMode 7 all return 0.
        /// </summary>
        internal static int BestAutoTuneFromModes(decimal driveMode, decimal? feedbackMode)
        {
            // Set the autotune mode to match a server motor as much as possible
            int value = 0;

            switch (driveMode)
            {
                case 3:
                    {
                        // Without a feedback mode no test is chosen, so the result stays 0.
                        if (feedbackMode == null) break;
                        switch (feedbackMode.GetValueOrDefault())
                        {
                            case 0:
                                value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                                break;
                            case 1:
                                value = (int)T_AUTOTUNE.T_AUTO_STATIONARY_VECTORS_tABCBD510;
                                break;
                            case 2:
                                value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                                break;
                            case 3:
                                value = (int)T_AUTOTUNE.T_AUTO_STATIONARY_VECTORS_tABCBD510;
                                break;
                        }
                    }
                    break;
                case 5:
                    value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                    break;
                case 1:
                    value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                    break;
                case 2:
                    if (feedbackMode == null) break;
                    switch (feedbackMode.GetValueOrDefault())
                    {
                        case 0:
                            value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                            break;
                        case 1:
                            value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                            break;
                        case 2:
                            value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                            break;
                        case 3:
                            value = (int)T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510;
                            break;
                    }
                    break;
            }


            return value;
        }
        /// <summary>
        /// Chooses from the feedback mode alone: 0 or 2 give T_ALT_INERTIA_3, 1 or 3 give
        /// T_ALT_INERTIA_4_5, and anything else leaves 0. The drive mode is ignored here, but
        /// CheckForTunedParameterList has inertia lists only for drive modes 2 and 3, so in mode 1
        /// the chosen test maps to null.
        /// </summary>
        internal static int DetermineBestInertiaTuneType(this IDriveProxy proxy)
        {
            // Set the autotune mode to match a server motor as much as possible
            int value = 0;

            var feedbackMode = (PValue)proxy.ReadFeedbackMode().Value;
  
             switch (feedbackMode.Value)
                    {
                        case 0:
                            value = (int)T_AUTOTUNE.T_ALT_INERTIA_3;
                            break;
                        case 1:
                        case 3:
                            value = (int)T_AUTOTUNE.T_ALT_INERTIA_4_5;
                            break;
                        case 2:
                            value = (int)T_AUTOTUNE.T_ALT_INERTIA_3;
                            break;
                    }
                 

            return value;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Accepts a device only when it is non-null, has a Classifier, and that classifier's
        /// Family value equals 0; a null Classifier makes the comparison false.
        /// </summary>
        private static bool IsGt8(IDevice device)
        {
            if (device == null) return false;

            return device.Classifier?.Family.Value == 0;
        }
        /// <summary>
        /// Looks up the expected changed parameters for a test using the proxy's BaseDevice; the
        /// result may be null rather than empty, so callers must check for null before enumerating.
        /// </summary>
        public static IEnumerable<ParameterNumber> GetAutotuneParameters(this IDriveProxy proxy, T_AUTOTUNE tuningTest)
        {
            return CheckForTunedParameterList(proxy.BaseDevice, tuningTest);
        }

        

        /// <summary>
        /// Mode 1 has lists only for the stationary and rotating tests. Modes 2 and 3 share one
        /// switch that also covers both inertia tests and T_ALT_MOV_SHAFT_3. Any other mode or test
        /// leaves the list empty.
        /// </summary>
        private static List<ParameterNumber> CheckForTunedParameterList(IDevice device, T_AUTOTUNE tuningTest)
        {
            var parameterList = new List<ParameterNumber>();

            // The device must not be null, because its Mode is read here with no null check.
            var driveMode = device.Mode.Value;
            switch (driveMode)
            {
                case 1:
                    
                    switch (tuningTest)
                    {
                        case T_AUTOTUNE.T_AUTO_STATIONARY_VECTORS_tABCBD510:  
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 4, 13),
                                new ParameterNumber(0, 4, 14),
                                new ParameterNumber(0, 5, 17),
                                new ParameterNumber(0, 5, 24),
                                new ParameterNumber(0, 5, 59),
                                new ParameterNumber(0, 5, 60)
                            };
                            // In mode 1 the stationary list gains (0, 5, 48) only when (5, 49)
                            // reads true, giving seven entries instead of six.
                            if (device.Parameter(5, 49).Value.AsBool)
                            {
                            parameterList.Add(new ParameterNumber(0, 5, 48));
                            }
                            break;
                        case T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510:      
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 4, 45),
                                new ParameterNumber(0, 5, 10),
                                new ParameterNumber(0, 5, 25),
                                new ParameterNumber(0, 5, 29),
                                new ParameterNumber(0, 5, 30),
                                new ParameterNumber(0, 5, 62),
                                new ParameterNumber(0, 5, 63)
                            };
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                case 3:
                    
                    switch (tuningTest)
                    {
                        case T_AUTOTUNE.T_AUTO_STATIONARY_VECTORS_tABCBD510:  
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 4, 13),
                                new ParameterNumber(0, 4, 14),
                                new ParameterNumber(0, 5, 17),
                                new ParameterNumber(0, 5, 24),
                                new ParameterNumber(0, 5, 59),
                                new ParameterNumber(0, 5, 60)
                            };
                            break;

                        case T_AUTOTUNE.T_AUTO_ROTATING_VECTORS_tABCBD510:
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 3, 25),
                                new ParameterNumber(0, 4, 13),
                                new ParameterNumber(0, 4, 14),
                                new ParameterNumber(0, 5, 16),
                                new ParameterNumber(0, 5, 17),
                                new ParameterNumber(0, 5, 24),
                                new ParameterNumber(0, 5, 59),
                                new ParameterNumber(0, 5, 60),
                                new ParameterNumber(0, 5, 72)
                            };
                            break;

                        // Both inertia tests report the same single parameter.
                        case T_AUTOTUNE.T_ALT_INERTIA_3:
                        case T_AUTOTUNE.T_ALT_INERTIA_4_5:
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 3, 18)
                            };
                            break;

                        case T_AUTOTUNE.T_ALT_MOV_SHAFT_3:
                            parameterList = new List<ParameterNumber>
                            {
                                new ParameterNumber(0, 3, 25),
                                new ParameterNumber(0, 4, 13),
                                new ParameterNumber(0, 4, 14),
                                new ParameterNumber(0, 5, 17),
                                new ParameterNumber(0, 5, 24),
                                new ParameterNumber(0, 5, 59),
                                new ParameterNumber(0, 5, 60)
                            };
                            break;
                    }
                    break;
            }
            // An empty list becomes null. For example, mode 1 with T_ALT_INERTIA_3, or mode 5 with
            // any test, returns null.
            return parameterList.Count > 0 ? parameterList : null;
        }

       #endregion
    }
}
