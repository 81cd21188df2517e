/*
 * Turns numeric diagnostic codes from a module into display text, using two independent routes.
 * Fault and alarm codes go through Get, which fills a shared static list on first use and returns
 * the first entry whose Match accepts the code. GetSummaryString then formats that entry's text,
 * optionally followed by the code in hex. Function-level codes go through
 * DecodeFunctionDiagnosticCode, which picks a per-function decoder by menu number; each decoder
 * tests exact values or masked bit patterns and returns localised SR strings, and unmatched codes
 * fall back to hex or empty text. GetMsfInstanceName separately turns an instance code into a
 * short label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{

    /// <summary>
    /// This class builds an internal list of the module diagnostic codes that can
    /// then be queried using the Get(code) function to get a diagnostic summary and description.
    /// </summary>
    public static class DiagnosticDataManager
    {
        /// <summary>
        /// The known diagnostic fault and alarm codes, built on first use
        /// </summary>
        private static List<DiagnosticFaultOrAlarmCode> _codes;

        /// <summary>
        /// Get a summary string from the diagnostic data database
        /// </summary>
        /// <param name="code">diagnostic code</param>
        /// <param name="includeHexValue">include the hex code in the response</param>
        /// <returns>summary string</returns>
        public static string GetSummaryString(uint code, bool includeHexValue)
        {
            // The lookup may build the shared code list on this first call. A code of 0, or one
            // that no entry matches, yields null here.
            DiagnosticFaultOrAlarmCode fi = Get(code);
                
            // Unknown codes still produce output when hex is wanted, so a caller can show
            // something for codes that are not in the list.
            if (fi == null)
            {
                // Example: an unmatched code 0x1A gives "0x1A" when hex is requested and an empty
                // string otherwise. The format has no padding, so 0x5 gives "0x5", and a code of 0
                // gives "0x0".
                return includeHexValue ? "0x" + code.ToString("X") : string.Empty;
            }

            // MSF alarm entries build their summary from the code itself, and their hex suffix
            // uses X2, which pads to at least two digits (0x5 shows as " [0x05]"). Other entries
            // use the fixed Summary with an unpadded suffix such as " [0x5]". Neither format
            // truncates wider codes.
            return fi.IsMsfAlarm
                 ? fi.GetMsfAlarmSummary(code) + (includeHexValue ? string.Format(" [0x{0:X2}]", code) : "")
                 : fi.Summary + (includeHexValue ? string.Format(" [0x{0:X}]", code) : "");
        }

        /// <summary>
        /// Get the diagnostic information from a diagnostic fault code
        /// </summary>
        /// <param name="code">diagnostic code</param>
        /// <returns>Diagnostic Fault or Alarm Code instance</returns>
        public static DiagnosticFaultOrAlarmCode Get(uint code)
        {
             // Zero is treated as no diagnostic and returns null without touching the list.
             // EnsureDatabaseLoaded runs on the first non-zero call, so the list is built lazily
             // and then shared by all later calls.
             if (code == 0 || !EnsureDatabaseLoaded())
             {
                    return null;
             }

             // The search is linear in list order and stops at the first entry whose Match accepts
             // the code. Where two entries could both accept a code, the one added earlier in
             // EnsureDatabaseLoaded wins. Returns null if no entry accepts it.
             return _codes.FirstOrDefault(fi => fi.Match(code));
        }

        /// <summary>
        /// Returns the description string for the specified MSF instance code
        /// </summary>
        /// <param name="instanceCode">msf instance code</param>
        /// <returns>instance string (e.g. "SS2" or "BOS")</returns>
        public static string GetMsfInstanceName(uint instanceCode)
        {
            // The instance code holds the function number in its tens digit and above, and the
            // instance index in its last decimal digit: 163 gives function 16 and digit 3.
            uint functionCode = instanceCode / 10;
            // The last digit is made one-based, so digits 0 to 9 give instance numbers 1 to 10.
            // For 163 this is 4, giving "SLS4".
            uint instanceNumber = instanceCode % 10 + 1;

            // Function numbers with no case here fall through to the generic label after the
            // switch.
            switch (functionCode)
            {
                // This label, and every label from function 81 onward, ignores the instance digit,
                // so all instances of these functions get the same text.
                case 14: return "SES";
                // Unlike the other numbered labels, this one uses the zero-based digit: 152 gives
                // function 15, instanceNumber 3, and the label "SS2".
                case 15: return string.Format("SS{0}", instanceNumber - 1);
                case 16: return string.Format("SLS{0}", instanceNumber);
                case 30: return string.Format("SOS{0}", instanceNumber);
                case 34: return string.Format("SSM{0}", instanceNumber);
                case 36: return string.Format("SLP{0}", instanceNumber);
                case 38: return string.Format("SD{0}", instanceNumber);
                case 61: return string.Format("SOR{0}", instanceNumber);
                case 62: return string.Format("SNOR{0}", instanceNumber);
                case 63: return string.Format("SXOR{0}", instanceNumber);
                case 64: return string.Format("SXNOR{0}", instanceNumber);
                case 65: return string.Format("SAND{0}", instanceNumber);
                case 66: return string.Format("SNAND{0}", instanceNumber);
                case 81: return "SHIS";
                case 82: return "STO";
                case 83: return "SHOS";
                case 84: return "SNIS";
                case 85: return "SNOS";
                case 86: return "SINIS";
                case 87: return "SINOS";
                case 88: return "STIS";
                case 89: return "SFIS";
                case 90: return "SCIS";
                case 91: return "BIS";
                case 92: return "BOS";
            }

            // Example: 999 has function 99, which no case handles, so the result is "MSF#999". The
            // label uses the whole instance code, not the split parts.
            return string.Format("MSF#{0}", instanceCode);
        }

        #region decoders
        /// <summary>
        /// Helper function that decodes a diagnostic code, provided the MSF menu number, and
        /// returns the internationalised text description. Will return null if there is no
        /// decode.
        /// </summary>
        /// <param name="msfMenuNumber">known msf menu number</param>
        /// <param name="code">diagnostic code</param>
        /// <param name="fallbackIsHexValue">Should the method return the hex string if there's no valid decoding</param>
        /// <returns>the decoded text string</returns>
        public static string DecodeFunctionDiagnosticCode(int msfMenuNumber, uint code, bool fallbackIsHexValue)
        {
            // Stays null when the menu number has no decoder, which sends control to the fallback
            // below.
            string decodeResult = null;

            // Each case passes the raw code to one function-specific decoder. Decoders return null
            // for codes they do not recognise. Menu numbers with no case here, such as 13, get no
            // decode at all.
            switch (msfMenuNumber)
            {
                case 11: decodeResult = DecodeSeqvDiagnostic(code); break;
                // Uses the same table as menu 11 through DecodeSneqvDiagnostic, so both menus show
                // identical text for the same code.
                case 12: decodeResult = DecodeSneqvDiagnostic(code); break;
                case 14: decodeResult = DecodeSesDiagnostic(code); break;
                case 15: decodeResult = DecodeSsDiagnostic(code); break;
                case 16: decodeResult = DecodeSlsDiagnostic(code); break;
                case 21: decodeResult = DecodeSthc3Diagnostic(code); break;
                case 30: decodeResult = DecodeSosDiagnostic(code); break;
                case 32: decodeResult = DecodeSlaDiagnostic(code); break;
                case 35: decodeResult = DecodeSdmDiagnostic(code); break;
                case 36: decodeResult = DecodeSlpDiagnostic(code); break;
                case 39: decodeResult = DecodeSbcDiagnostic(code); break;
                case 81: decodeResult = DecodeShisDiagnostic(code); break;
                case 82: decodeResult = DecodeStoDiagnostic(code); break;
                // This decoder, and the one for menu 85, always return a composed string, so codes
                // passed with these two menu numbers never reach the hex fallback.
                case 83: decodeResult = DecodeShosDiagnostic(code); break;
                case 85: decodeResult = DecodeSnosDiagnostic(code); break;
            }
            // An empty string counts as no decode, just like null. A localised resource that
            // resolves to empty text therefore also falls back.
            if (string.IsNullOrEmpty(decodeResult))
            {
                // Without fallback the caller receives an empty string, never null, so the result
                // can be shown directly.
                if (!fallbackIsHexValue)
                {
                    return string.Empty;
                }
                // No decode available so return the hex code instead
                return string.Format("0x{0:X}", code);
            }

            // A successful decode is returned as it is, with no hex suffix added.
            return decodeResult;
        }
        /// <summary>
        /// Decodes the diagnostic code for SHIS
        /// </summary>
        /// <param name="code">diagnostic code</param>
        /// <returns>decoded message</returns>
        /// <exclude/>
        public static string DecodeShisDiagnostic(uint code)
        {
            // Bits 8 to 11 hold a four-bit field that the first and third messages below use as a
            // set of input bits. For 0xC301 this field is 3.
            uint val = (code >> 8) & 0b1111;
            // The mask keeps bits 12 to 15 and bits 0 to 7, but drops bits 8 to 11 and everything
            // above bit 15, so neither the input field nor any upper bits affect the match.
            // Example: 0xC301 masks to 0xC001, matches, and reports inputs "1,2" from field value
            // 3.
            if ((code & 0b1111000011111111) == 0b1100000000000001)
            {
                return string.Format(SR.Diagnostics_Shis_DiscrepancyErrorOnInput, ActiveBitsToInstanceNumberString(val, 4));
            }
            // Same mask as above with low byte 2. This message takes no input list, even though
            // bits 8 to 11 are ignored.
            if ((code & 0b1111000011111111) == 0b1100000000000010)
            {
                return SR.Diagnostics_Shis_ResetErr;
            }
            // Low byte 3 under the same mask gives the waiting message. Like the discrepancy
            // message, it lists the inputs taken from bits 8 to 11.
            if ((code & 0b1111000011111111) == 0b1100000000000011)
            {
                return string.Format(SR.Diagnostics_Shis_WaitingForReset, ActiveBitsToInstanceNumberString(val, 4));
            }
            // This is an exact comparison, so unlike the masked tests, any bit set above bit 15
            // makes it fail.
            if (code == 0x8001)
            {
                return SR.Diagnostics_Shis_Ready;
            }
            // Matches 0x9000 to 0x900F, since bits 4 to 11 must all be clear. This test must run
            // before the next one, whose mask also accepts these codes, so that the all-clear case
            // always reports the true-output message.
            if ((code & 0b1111111111110000) == 0b1001000000000000)
            {
                // The low four bits are rendered with invert set, so a set bit shows as the false
                // word. Example: 0x9005 gives False, True, False, True, in bit order starting from
                // bit 0.
                return string.Format(SR.Diagnostics_Shis_SafetyOutputTrue, BitsToState(code&0b1111, 4, true));
            }
            // Reached with a match only when bits 4 to 7 are not all zero, because the previous
            // test already took that case; bits 8 to 11 must be zero. Example: 0x9025 gives states
            // False, True, False, True from the low nibble, and the instance list "2" from bits 4
            // to 7 (value 2).
            if ((code & 0b1111111100000000) == 0b1001000000000000)
            {
                return string.Format(SR.Diagnostics_Shis_SafetyOutputFalse, BitsToState(code & 0b1111, 4, true), ActiveBitsToInstanceNumberString((code >> 4) & 0b1111, 4));
            }
            // Returning null lets DecodeFunctionDiagnosticCode apply its hex or empty fallback.
            return null;
        }

        /// <summary>
        /// Describes two outputs in one string, each from its own pair of bits. It never returns
        /// null.
        /// </summary>
        private static string DecodeShosDiagnostic(uint code)
        {
            string retStr = SR.Diagnostics_Shos_Output1 + " = ";
            // The mask keeps bits 15 and 13, plus bits 4 and 0 for output 1. Bit 0 alone means
            // ready, bit 4 alone means waiting, and neither means the output is on.
            switch (code & 0b1010000000010001)
            {
                // Bit 0 set and bit 4 clear, with both prefix bits 15 and 13 set.
                case 0b1010000000000001:
                    retStr += SR.Diagnostics_Shos_Ready;
                    break;
                case 0b1010000000010000:
                    retStr += SR.Diagnostics_Shos_Wait;
                    break;
                case 0b1010000000000000:
                    retStr += SR.Diagnostics_Shos_OutputOn;
                    break;
                // Covers the case where bits 0 and 4 are both set. It also covers any code where
                // bit 15 or bit 13 is clear, which includes every code with prefix 0x8 or 0xC.
                default:
                    retStr += SR.Diagnostics_Shos_Unknown;
                    break;
            }

            retStr += ", " + SR.Diagnostics_Shos_Output2 + " = ";
            // Output 2 uses the same scheme on bits 5 and 1. Example: for 0xA012, the first mask
            // gives 0xA010 (waiting) and this one gives 0xA002 (ready).
            switch (code & 0b1010000000100010)
            {
                case 0b1010000000000010:
                    retStr += SR.Diagnostics_Shos_Ready;
                    break;
                case 0b1010000000100000:
                    retStr += SR.Diagnostics_Shos_Wait;
                    break;
                case 0b1010000000000000:
                    retStr += SR.Diagnostics_Shos_OutputOn;
                    break;
                default:
                    retStr += SR.Diagnostics_Shos_Unknown;
                    break;
            }

            // The result has the form "<Output1> = <state>, <Output2> = <state>", with every word
            // taken from SR.
            return retStr;
        }

        /// <summary>
        /// Describes four outputs, each with an on or off state and a forced-safe flag. It always
        /// returns a string.
        /// </summary>
        private static string DecodeSnosDiagnostic(uint code)
        {
            // Four whole-code values each get a single message first. Only other codes are broken
            // down output by output.
            switch (code)
            {
                case 0b1010000011111111:
                    return SR.Diagnostics_Snos_Init;

                case 0b1010000011101111:
                    return SR.Diagnostics_Snos_Ready;

                case 0b1010000011111110:
                    return SR.Diagnostics_Snos_Wait;

                case 0b1010000011101110:
                    return SR.Diagnostics_Snos_NetworkOutTrue;

                // Reached for every code not listed above, including codes with a different high
                // byte.
                default:
                    // For output n (1 to 4), bit n-1 set means off and bit n+3 set means forced
                    // safe. Each test also requires the high byte to equal 0xA0.
                    string result = SR.Diagnostics_Snos_OutputStates + ": ";
                    // The mask keeps the high byte, so a code whose high byte is not 0xA0 fails
                    // every test here and reports all four outputs as on and not forced safe.
                    // Example: 0xA011 gives output 1 off and forced safe, and outputs 2 to 4 on
                    // and not forced safe.
                    if ((code & 0b1111111100000001) == 0b1010000000000001)
                    {
                        result += SR.Diagnostics_Off;
                    }
                    else
                    {
                        result += SR.Diagnostics_On;
                    }

                    // Bit 4 holds the forced-safe flag for output 1, four places above its state
                    // bit 0.
                    if ((code & 0b1111111100010000) == 0b1010000000010000)
                    {
                        result += " (" + SR.Diagnostics_Snos_ForcedSafe + ")";
                    }
                    else
                    {
                        result += " (" + SR.Diagnostics_Snos_NotForcedSafe + ")";
                    }

                    result += ", ";
                    // Output 2: the state is in bit 1 and the forced-safe flag in bit 5.
                    if ((code & 0b1111111100000010) == 0b1010000000000010)
                    {
                        result += SR.Diagnostics_Off;
                    }
                    else
                    {
                        result += SR.Diagnostics_On;
                    }

                    if ((code & 0b1111111100100000) == 0b1010000000100000)
                    {
                        result += " (" + SR.Diagnostics_Snos_ForcedSafe + ")";
                    }
                    else
                    {
                        result += " (" + SR.Diagnostics_Snos_NotForcedSafe + ")";
                    }

                    result += ", ";
                    // Output 3: the state is in bit 2 and the forced-safe flag in bit 6.
                    if ((code & 0b1111111100000100) == 0b1010000000000100)
                    {
                        result += SR.Diagnostics_Off;
                    }
                    else
                    {
                        result += SR.Diagnostics_On;
                    }

                    if ((code & 0b1111111101000000) == 0b1010000001000000)
                    {
                        result += " (" + SR.Diagnostics_Snos_ForcedSafe + ")";
                    }
                    else
                    {
                        result += " (" + SR.Diagnostics_Snos_NotForcedSafe + ")";
                    }

                    result += ", ";
                    // Output 4: the state is in bit 3 and the forced-safe flag in bit 7.
                    if ((code & 0b1111111100001000) == 0b1010000000001000)
                    {
                        result += SR.Diagnostics_Off;
                    }
                    else
                    {
                        result += SR.Diagnostics_On;
                    }

                    if ((code & 0b1111111110000000) == 0b1010000010000000)
                    {
                        result += " (" + SR.Diagnostics_Snos_ForcedSafe + ")";
                    }
                    else
                    {
                        result += " (" + SR.Diagnostics_Snos_NotForcedSafe + ")";
                    }

                    // The outputs appear in order 1 to 4, separated by commas, with no trailing
                    // separator.
                    return result;
            }
        }
        /// <summary>
        /// Recognises four exact codes only. Any other value, including one of these with extra
        /// bits set, returns null so the caller can fall back.
        /// </summary>
        private static string DecodeStoDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1010000000000000: return SR.Diagnostics_Sto_HardwareDemandTrue;
                case 0b1010000000000001: return SR.Diagnostics_Sto_Ready;
                case 0b1010000000010000: return SR.Diagnostics_Sto_WaitForFTS;
                case 0b1010000000010001: return SR.Diagnostics_Sto_Initialisation;
                // Null makes the caller show hex or nothing, depending on its fallback flag.
                default: return null;
            }
        }
        /// <summary>
        /// Exact-value table: every bit, including those above bit 15, must match, and anything
        /// else returns null.
        /// </summary>
        private static string DecodeSesDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1100000000000001: return SR.Diagnostics_Ses_ResetErrorFirst;
                case 0b1100000000000010: return SR.Diagnostics_Ses_ResetErrorNormal;
                case 0b1000000000000000: return SR.Diagnostics_Ses_DemandOutTrue;
                case 0b1000000000000001: return SR.Diagnostics_Ses_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Ses_WaitSesFirst;
                case 0b1000000000000011: return SR.Diagnostics_Ses_WaitResetRisingEdgeFirst;
                case 0b1000000000000100: return SR.Diagnostics_Ses_WaitSesNormal;
                case 0b1000000000000101: return SR.Diagnostics_Ses_WaitResetRisingEdgeFirst;

                default: return null;
            }
        }

        /// <summary>
        /// Exact values are tried first. Only the discrepancy-timeout message is matched by
        /// pattern, in the default branch.
        /// </summary>
        private static string DecodeSeqvDiagnostic(uint code)
        {
            // An exact case always wins over the pattern in the default branch, so 0xC002 to
            // 0xC004 keep their own messages.
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Seqv_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Seqv_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Seqv_MonitorAB;
                case 0b1000000000000011: return SR.Diagnostics_Seqv_WaitA;
                case 0b1000000000000100: return SR.Diagnostics_Seqv_WaitB;
                case 0b1000000000000101: return SR.Diagnostics_Seqv_ActiveWait;
                case 0b1100000000000010: return SR.Diagnostics_Seqv_InputNotF;
                case 0b1100000000000011: return SR.Diagnostics_Seqv_ResetErr;
                case 0b1100000000000100: return SR.Diagnostics_Seqv_ResetWait;
                default:
                    // The mask drops bits 8 to 11 and all bits above bit 15, so 0xC001 through
                    // 0xCF01 all report the timeout. No exact case uses low byte 1 under the 0xC
                    // prefix, so such codes always reach this test.
                    if ((code & 0b1111000011111111) == 0b1100000000000001)
                    {
                        return SR.Diagnostics_Seqv_DiscrepTimeout;
                    }
                    return null;
            }
        }

        /// <summary>
        /// Menu 12 uses the menu 11 table unchanged. Because that decoder serves both menus, a
        /// message specific to menu 12 would need a branch here, before the call.
        /// </summary>
        private static string DecodeSneqvDiagnostic(uint code)
        {
            // use same decodes as Seqv

            return DecodeSeqvDiagnostic(code);
        }

        /// <summary>
        /// Exact-value table. Codes not listed, including 0x8002, return null.
        /// </summary>
        private static string DecodeSsDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1100000000000001: return SR.Diagnostics_Ss_StopFailed;
                case 0b1100000000000010: return SR.Diagnostics_Ss_ResetError;
                case 0b1100000000000011: return SR.Diagnostics_Ss_WaitForReset;
                case 0b1000000000000000: return SR.Diagnostics_Ss_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Ss_Ready;
                case 0b1000000000000011: return SR.Diagnostics_Ss_Stopping;
                case 0b1000000000000100: return SR.Diagnostics_Ss_Stopped;
                default: return null;
            }
        }

        /// <summary>
        /// Two exact codes, then pattern tests that ignore some middle bits, so a code can carry
        /// extra data without changing its message.
        /// </summary>
        private static string DecodeSlaDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Sla_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Sla_Ready;

                default:
                    // Mask 0xFF0F ignores bits 4 to 7: 0x8052 and 0x8002 both give the monitoring
                    // message, while any set bit in 8 to 11 makes the test fail.
                    if ((code & 0b1111111100001111) == 0b1000000000000010) return SR.Diagnostics_Sla_AccelMonitor;
                    if ((code & 0b1111111100001111) == 0b1000000000000011) return SR.Diagnostics_Sla_Uncertain;
                    // Mask 0xF00F ignores bits 4 to 11 for the error codes with prefix 0xC, so
                    // 0xC7A1 reports the exceeded message.
                    if ((code & 0b1111000000001111) == 0b1100000000000001) return SR.Diagnostics_Sla_AccelExceeded;
                    if ((code & 0b1111000000001111) == 0b1100000000000010) return SR.Diagnostics_Sla_ResetErr;
                    if ((code & 0b1111000000001111) == 0b1100000000000011) return SR.Diagnostics_Sla_ResetWait;
                    return null;
            }
        }

        /// <summary>
        /// Exact-value table of six consecutive codes starting at 0x8000. Other codes return null.
        /// </summary>
        private static string DecodeSdmDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Sdm_Datum;
                case 0b1000000000000001: return SR.Diagnostics_Sdm_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Sdm_Wait;
                case 0b1000000000000011: return SR.Diagnostics_Sdm_Datuming;
                case 0b1000000000000100: return SR.Diagnostics_Sdm_DatumTimeout;
                case 0b1000000000000101: return SR.Diagnostics_Sdm_GoLiveHigh;
                default: return null;
            }
        }

        /// <summary>
        /// Exact-value table. The datum code sets all of bits 0 to 11 under the 0x8 prefix, so it
        /// is matched only as a whole, never by pattern.
        /// </summary>
        private static string DecodeSlpDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Slp_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Slp_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Slp_Monitoring;
                case 0b1000111111111111: return SR.Diagnostics_Slp_Datum;
                case 0b1100000000000001: return SR.Diagnostics_Slp_PosExceed;
                case 0b1100000000000010: return SR.Diagnostics_Slp_ResetErr;
                case 0b1100000000000011: return SR.Diagnostics_Slp_ResetWait;
                default: return null;
            }
        }

        /// <summary>
        /// Seven exact codes, then pattern tests in the default branch.
        /// </summary>
        private static string DecodeSbcDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Sbc_BrakeRelease;
                case 0b1000000000000001: return SR.Diagnostics_Sbc_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Sbc_Stopping;
                case 0b1000000000000011: return SR.Diagnostics_Sbc_Braking;
                case 0b1000000000000100: return SR.Diagnostics_Sbc_Stopped;
                case 0b1000000000000101: return SR.Diagnostics_Sbc_BrakeCooling;
                case 0b1000000000000110: return SR.Diagnostics_Sbc_BrakeLocked;
                default:
                    // These four tests ignore bits 4 to 11 for codes with prefix 0xC; for example,
                    // 0xC0F2 gives the feedback message.
                    if ((code & 0b1111000000001111) == 0b1100000000000001) return SR.Diagnostics_Sbc_StopFail;
                    if ((code & 0b1111000000001111) == 0b1100000000000010) return SR.Diagnostics_Sbc_FeedbackFail;
                    if ((code & 0b1111000000001111) == 0b1100000000000011) return SR.Diagnostics_Sbc_WaitReset;
                    if ((code & 0b1111000000001111) == 0b1100000000000100) return SR.Diagnostics_Sbc_ResetErr;
                    // Only bits 4 to 7 are ignored here. 0x8007 has no exact case, so it reaches
                    // this test and matches, along with 0x8017 to 0x80F7.
                    if ((code & 0b1111111100001111) == 0b1000000000000111) return SR.Diagnostics_Sbc_StopProblem;
                    return null;
            }
        }

        /// <summary>
        /// Four exact codes, then masked codes that carry a number in bits 4 to 7, which is
        /// inserted into the message.
        /// </summary>
        private static string DecodeSlsDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1100000000000011: return SR.Diagnostics_Sls_ResetError;
                case 0b1100000000000100: return SR.Diagnostics_Sls_WaitForReset;
                case 0b1000000000000000: return SR.Diagnostics_Sls_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Sls_Ready;

                // Each masked test below requires bits 8 to 11 to be clear, so a code such as
                // 0xC101 returns null.
                default:
                    // (code >> 4) & 0xF extracts bits 4 to 7 as a number from 0 to 15. Example:
                    // 0xC031 masks to 0xC001 and reports the zero-speed threshold message with the
                    // number 3.
                    if ((code & 0b1111111100001111) == 0b1100000000000001) return string.Format(SR.Diagnostics_Sls_ZeroSpeedThresholdExceeded, (code >> 4) & 0b1111);
                    if ((code & 0b1111111100001111) == 0b1100000000000010) return string.Format(SR.Diagnostics_Sls_SafeSpeedThresholdExceeded, (code >> 4) & 0b1111);
                    // Codes with prefix 0x8 and low nibble 3 or 4 report monitoring. 0x8003 itself
                    // shows the number 0.
                    if ((code & 0b1111111100001111) == 0b1000000000000011) return string.Format(SR.Diagnostics_Sls_MonitoringZeroSpeed, (code >> 4) & 0b1111);
                    if ((code & 0b1111111100001111) == 0b1000000000000100) return string.Format(SR.Diagnostics_Sls_MonitoringSafeSpeed, (code >> 4) & 0b1111);
                    return null;
            }
        }

        /// <summary>
        /// Exact-value table of twelve consecutive codes, 0x8000 to 0x800B. Other codes return
        /// null.
        /// </summary>
        private static string DecodeSthc3Diagnostic(uint code)
        {
            switch (code)
            {
                case 0b1000000000000000: return SR.Diagnostics_Sthc3_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Sthc3_Ready;
                case 0b1000000000000010: return SR.Diagnostics_Sthc3_MonitorBtns;
                case 0b1000000000000011: return SR.Diagnostics_Sthc3_EngageSeqWaitBtn2;
                case 0b1000000000000100: return SR.Diagnostics_Sthc3_EngageSeqWaitBtn1;
                case 0b1000000000000101: return SR.Diagnostics_Sthc3_EngageSeqIncorrect;
                case 0b1000000000000110: return SR.Diagnostics_Sthc3_ReleaseSeqWaitBtn1;
                case 0b1000000000000111: return SR.Diagnostics_Sthc3_ReleaseSeqWaitBtn2;
                case 0b1000000000001000: return SR.Diagnostics_Sthc3_ReleaseSeq;
                case 0b1000000000001001: return SR.Diagnostics_Sthc3_EngageSeqTimeout;
                case 0b1000000000001010: return SR.Diagnostics_Sthc3_WaitReset;
                case 0b1000000000001011: return SR.Diagnostics_Sthc3_ResetError;
                default: return null;
            }
        }

        /// <summary>
        /// Exact-value table. 0x8002 is not listed and returns null.
        /// </summary>
        private static string DecodeSosDiagnostic(uint code)
        {
            switch (code)
            {
                case 0b1100000000000001: return SR.Diagnostics_Sos_SpeedError;
                case 0b1100000000000010: return SR.Diagnostics_Sos_ResetError;
                case 0b1100000000000011: return SR.Diagnostics_Sos_WaitForReset;
                case 0b1000000000000000: return SR.Diagnostics_Sos_Operational;
                case 0b1000000000000001: return SR.Diagnostics_Sos_ReadyTransient;
                case 0b1000000000000011: return SR.Diagnostics_Sos_MonitoringOperatingStop;
                default: return null;
            }
        }

        /// <summary>
        /// Turns set bits into a comma-separated list of one-based positions, with bit 0 as
        /// position 1. Example: value 0b0101 with four bits gives "1,3", and zero gives an empty
        /// string.
        /// </summary>
        private static string ActiveBitsToInstanceNumberString(uint value, int numberOfBits)
        {
            string retStr = "";
            // Only the numberOfBits low bits are examined; higher bits in value are never read.
            for (int i = 1; i <= numberOfBits; i++)
            {
                if ((value & 0x1) == 1)
                {
                    retStr = retStr + i.ToString() + ",";
                }
                // The shift moves the next bit into position 0 for the test above, so positions
                // are visited from least to most significant.
                value = value >> 1;
            }
            // Removes the comma left after the last listed number.
            return retStr.TrimEnd(',');
        }

        /// <summary>
        /// Renders each of the low numberOfBits bits as a localised true or false word, listed from
        /// bit 0 upward and joined by commas. Unlike the method above, every bit produces an entry,
        /// set or not.
        /// </summary>
        private static string BitsToState(uint value, int numberOfBits, bool invert)
        {
            string retStr = "";
            for (int i = 1; i <= numberOfBits; i++)
            {
                // XOR with invert flips the reading: with invert set, a set bit gives the false
                // word and a clear bit the true word. Example: value 0b0001, four bits, inverted,
                // gives False, True, True, True.
                retStr = retStr + (((value & 0x1) == 1) ^ invert ? SR.Diagnostics_State_True : SR.Diagnostics_State_False) + ",";
                value = value >> 1;
            }
            return retStr.TrimEnd(',');
        }
            
        #endregion

        /// <summary>
        /// Ensure the database is loaded, returns if load has been successful or not
        /// </summary>
        /// <returns>Load success</returns>
        private static bool EnsureDatabaseLoaded()
        {
            // The list is built once and kept for all later calls; any later call goes straight to
            // the return.
            if (_codes == null)
            {
                // The field is assigned before any entry is added, and from then on Get searches
                // this instance.
                _codes = new List<DiagnosticFaultOrAlarmCode>();
                // Each entry takes a code string, a group name, a ModuleErrorCodes value, a
                // category string, and a fifth string that is empty for most entries. Order
                // matters, because Get returns the first entry whose Match accepts the code.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000010", "Local inputs", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000020", "Local inputs", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000030", "Local inputs", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000011", "Local outputs", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000021", "Local outputs", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000031", "Local outputs", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000003", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000023", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000033", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000043", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000053", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000063", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000073", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000083", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000093", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000A3", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000B3", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000C3", "Encoders", ModuleErrorCodes.EncoderSnoopFailed, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000D3", "Encoders", ModuleErrorCodes.EncodersNotValid, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000E3", "Encoders", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000F3", "Encoders", ModuleErrorCodes.EncoderHtuConfigFailed, "NRF", ""));
                // Entries in this run use a descriptive category instead of RF or NRF, and their
                // codes set bits 16 and above.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00800004", "Data Processing", ModuleErrorCodes.ProcessInputsA1B1, "Input Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00800104", "Data Processing", ModuleErrorCodes.ProcessInputsA0B0, "Input Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00800404", "Data Processing", ModuleErrorCodes.ProcessInputsA1B1PrevNotOk, "Input Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00800604", "Data Processing", ModuleErrorCodes.ProcessInputsPrevOK, "Input Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00801404", "Data Processing", ModuleErrorCodes.ProcessInputsPrevNotOK, "Input Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00C00104", "Data Processing", ModuleErrorCodes.ProcessInputsDiscrepCountExpired, "Input Diagnostics", ""));
                // Same group as the run above, with a second descriptive category for these codes.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810004", "Data Processing", ModuleErrorCodes.ProcessInputsInSync, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810104", "Data Processing", ModuleErrorCodes.ProcessInputsOffState, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810204", "Data Processing", ModuleErrorCodes.ProcessInputsNotTogglingSameState, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810404", "Data Processing", ModuleErrorCodes.ProcessInputsDiscrepantBOpen, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810604", "Data Processing", ModuleErrorCodes.ProcessInputsDiscrepantAOpen, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00810804", "Data Processing", ModuleErrorCodes.ProcessInputsInvalid, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00811404", "Data Processing", ModuleErrorCodes.ProcessInputsUnexpected, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00811604", "Data Processing", ModuleErrorCodes.ProcessInputsOpposite, "Pulse Diagnostics", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00C10104", "Data Processing", ModuleErrorCodes.ProcessInputsCounterExpired, "Pulse Diagnostics", ""));
                // These codes share the group name with the entries above but go back to the RF or
                // NRF category style.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000014", "Data Processing", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000114", "Data Processing", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000214", "Data Processing", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000314", "Data Processing", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000024", "Data Processing", ModuleErrorCodes.ProcessInputsOverrun, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000224", "Data Processing", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000005", "Shared Memory", ModuleErrorCodes.DownloadFail, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000015", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000025", "Shared Memory", ModuleErrorCodes.NoComms, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000125", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000135", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000235", "Shared Memory", ModuleErrorCodes.InitError, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000335", "Shared Memory", ModuleErrorCodes.FirmwareIncorrect, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000435", "Shared Memory", ModuleErrorCodes.DriveModeChangeEvent, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000535", "Shared Memory", ModuleErrorCodes.DriveRestartEvent, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000045", "Shared Memory", ModuleErrorCodes.BlackChannelCommsError, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000145", "Shared Memory", ModuleErrorCodes.NetworkMessageRateError, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000245", "Shared Memory", ModuleErrorCodes.NetworkMasterConfig, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000345", "Shared Memory", ModuleErrorCodes.TransmitQueueFull, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000055", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000155", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000255", "Shared Memory", ModuleErrorCodes.StackFailSafeError, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000355", "Shared Memory", ModuleErrorCodes.CommsNotInit, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000455", "Shared Memory", ModuleErrorCodes.ModuleFitmentErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000555", "Shared Memory", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000065", "Shared Memory", ModuleErrorCodes.CommsFail, "RF", ""));
                // Repeats the code string of the entry above, but with a different error value, a
                // different category and a non-empty fifth argument. Get returns whichever of the
                // two Match accepts first, so swapping these lines can change the result for codes
                // that both accept.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000065", "Shared Memory", ModuleErrorCodes.CIPFailSafeErr, "NRF", "0xff"));
                // Also carries the non-empty fifth argument. Only three entries in the list set
                // it.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000075", "Shared Memory", ModuleErrorCodes.FSoEFailSafeErr, "NRF", "0xff"));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000185", "Shared Memory", ModuleErrorCodes.EthercatInitErr, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000285", "Shared Memory", ModuleErrorCodes.FSoEResetErr, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000385", "Shared Memory", ModuleErrorCodes.EthercatWrongState, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000485", "Shared Memory", ModuleErrorCodes.FSoeConfigTooLarge, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000016", "Storage", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000026", "Storage", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000036", "Storage", ModuleErrorCodes.LoginBlockFull, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000046", "Storage", ModuleErrorCodes.FactoryResetModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000056", "Storage", ModuleErrorCodes.ModeSectorNearingFull, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000066", "Storage", ModuleErrorCodes.ModeSectorFull, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000076", "Storage", ModuleErrorCodes.AlarmLogFull, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000086", "Storage", ModuleErrorCodes.CRCMismatch, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000096", "Storage", ModuleErrorCodes.ModeMismatch, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000A6", "Storage", ModuleErrorCodes.AlarmFaultMismatch, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000B6", "Storage", ModuleErrorCodes.SignoffMismatch, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000017", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000117", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000317", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000417", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000517", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000617", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000717", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000817", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000917", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000027", "Safety Diagnostics", ModuleErrorCodes.EncoderNoSignal, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000127", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000227", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000097", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000197", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000A7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000B7", "Safety Diagnostics", ModuleErrorCodes.ConfigNotReady, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000001B7", "Safety Diagnostics", ModuleErrorCodes.ConfigNotValid, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000002B7", "Safety Diagnostics", ModuleErrorCodes.StoredConfigNotValid, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000003B7", "Safety Diagnostics", ModuleErrorCodes.HardwareIncompatible, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000004B7", "Safety Diagnostics", ModuleErrorCodes.FileDatabaseNoMatch, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000007B7", "Safety Diagnostics", ModuleErrorCodes.EncoderPowerSupplyErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000C7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000001C7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000002C7", "Safety Diagnostics", ModuleErrorCodes.SigCheckFail, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000004C7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000D7", "Safety Diagnostics", ModuleErrorCodes.SafeOutputSelfTestFault, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000001D7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000001E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000002E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000003E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000004E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000005E7", "Safety Diagnostics", ModuleErrorCodes.Encoder5VRangeErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000006E7", "Safety Diagnostics", ModuleErrorCodes.Encoder8VRangeErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000007E7", "Safety Diagnostics", ModuleErrorCodes.Encoder15VRangeErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000008E7", "Safety Diagnostics", ModuleErrorCodes.PSU24VBrownOut, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000009E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000AE7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000BE7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000CE7", "Safety Diagnostics", ModuleErrorCodes.Encoder5VRangeErr2, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000DE7", "Safety Diagnostics", ModuleErrorCodes.Encoder8VRangeErr2, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000EE7", "Safety Diagnostics", ModuleErrorCodes.Encoder15VRangeErr2, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000FE7", "Safety Diagnostics", ModuleErrorCodes.PSU24VRangeErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000010E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000011E7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000012E7", "Safety Diagnostics", ModuleErrorCodes.PSU24VUnderVolts, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000013E7", "Safety Diagnostics", ModuleErrorCodes.PSU24VUnderVolts, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000014E7", "Safety Diagnostics", ModuleErrorCodes.BrownOutEvent, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000000F7", "Safety Diagnostics", ModuleErrorCodes.InvalidDriveMiSCombo, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000001F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000010F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000020F7", "Safety Diagnostics", ModuleErrorCodes.TempErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000021F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000022F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000023F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000030F7", "Safety Diagnostics", ModuleErrorCodes.StandbySelfTestErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000031F7", "Safety Diagnostics", ModuleErrorCodes.OperatingSelfTestErr, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000032F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000033F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000034F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000035F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000036F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000040F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000041F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000042F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000043F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000044F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000045F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000046F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000047F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000048F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000049F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004AF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004BF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004CF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004DF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004EF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00004FF7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000050F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000051F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x000052F7", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                // Two codes in the "Flash Storage" group, followed by a single entry placed back
                // under "Safety Diagnostics".
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000018", "Flash Storage", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000028", "Flash Storage", ModuleErrorCodes.InternalErrorReplaceModule, "RF", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000019", "Safety Diagnostics", ModuleErrorCodes.InternalErrorReplaceModule, "NRF", ""));
                // From here on the category is "Alarm", and every code shares the low byte 0x34
                // while differing in higher bits.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000134", "Data Processing", ModuleErrorCodes.SharedMemTimeout, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000234", "Data Processing", ModuleErrorCodes.SharedMemBrownout, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000334", "Data Processing", ModuleErrorCodes.CommsBlackChannelEr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000434", "Data Processing", ModuleErrorCodes.NetworkNotAvailable, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000534", "Data Processing", ModuleErrorCodes.SharedMemInvalidNetwork, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000634", "Data Processing", ModuleErrorCodes.SharedMemModeRestartEvent, "Alarm", ""));
                // The error values in this run change with the top byte of the code, while the low
                // 24 bits stay at 0x000034.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x01000034", "Data Processing", ModuleErrorCodes.Encoder1HetBlockErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x02000034", "Data Processing", ModuleErrorCodes.Encoder1EndatErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x03000034", "Data Processing", ModuleErrorCodes.Encoder1SafeEndatErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x04000034", "Data Processing", ModuleErrorCodes.Encoder1EndatErr1Set, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x05000034", "Data Processing", ModuleErrorCodes.Encoder1EndatErr2Set, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x06000034", "Data Processing", ModuleErrorCodes.Encoder1Timeout, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x07000034", "Data Processing", ModuleErrorCodes.Encoder1SinErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x08000034", "Data Processing", ModuleErrorCodes.EncoderPosMismatch, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x09000034", "Data Processing", ModuleErrorCodes.EncoderSpeedMismatch, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x0A000034", "Data Processing", ModuleErrorCodes.HeidenhainFail, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x0B000034", "Data Processing", ModuleErrorCodes.Encoder1WordIncorrect, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x11000034", "Data Processing", ModuleErrorCodes.Encoder2HetBlockErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x12000034", "Data Processing", ModuleErrorCodes.Encoder2EndatErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x13000034", "Data Processing", ModuleErrorCodes.Encoder2SafeEndatErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x14000034", "Data Processing", ModuleErrorCodes.Encoder2EndatErr1Set, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x15000034", "Data Processing", ModuleErrorCodes.Encoder2EndatErr2Set, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x16000034", "Data Processing", ModuleErrorCodes.Encoder2Timeout, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x17000034", "Data Processing", ModuleErrorCodes.Encoder2CosErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x1B000034", "Data Processing", ModuleErrorCodes.Encoder2DecodeErr, "Alarm", ""));
                // These four differ only in bits 20 to 23, one value per error.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00100034", "Data Processing", ModuleErrorCodes.Input1Discrep, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00200034", "Data Processing", ModuleErrorCodes.Input2Discrep, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00300034", "Data Processing", ModuleErrorCodes.Input3Discrep, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00400034", "Data Processing", ModuleErrorCodes.Input4Discrep, "Alarm", ""));
                // Codes in this run differ in bits 12 to 19 instead of the top byte.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00001034", "Data Processing", ModuleErrorCodes.UserConfigChange, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00010034", "Data Processing", ModuleErrorCodes.MSFAlarmToggleErr, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00030034", "Data Processing", ModuleErrorCodes.ReDatum, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00040034", "Data Processing", ModuleErrorCodes.ModeSectorFull2, "Alarm", ""));
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00050034", "Data Processing", ModuleErrorCodes.ModeSectorNearingFull, "Alarm", ""));
                // Same code string as the next entry. As with the earlier repeated pair, list
                // order decides which one Get returns for codes that both accept.
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000044", "Data Processing", ModuleErrorCodes.ProcessInputsMSFAlarm, "Alarm", ""));
                // This is the last entry added, and the only one whose category is "MSFAlarm".
                _codes.Add(new DiagnosticFaultOrAlarmCode("0x00000044", "Data Processing", ModuleErrorCodes.MSFAlarm, "MSFAlarm", "0xff"));
            }
            // Reports whether the list exists. Once built above, it is never set back to null
            // anywhere in this class.
            return _codes != null;
        }
    }
}
