/*
 * Shows a safety parameter's live value as its 32-bit diagnostic code followed by decoded text.
 * Parameters whose number ends in 97 are decoded as function-block codes with a short hex prefix,
 * and all others as summary codes with a full eight-digit prefix. DiagnosticDataManager does the
 * decoding itself.
 */
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class DiagnosticParameter : SafetyParameter
    {
        internal DiagnosticParameter(string parameterName, IParameters data, object context)
            : base(parameterName, data, context)
        {
        }

        public override string LiveValue
        {
            get
            {
                // The onlinevalue is the 32-bit diagnostic code
                uint diagnosticCode = OnlineValue.AsUInt;

                // Function block codes follow certain pattern to display the code
                if (Number != 0 && 97 == (Number % 100))
                {
                    // Example: Number 197 gives 197 % 100 == 97 and lands here, while Number 198
                    // gives 98 and takes the summary branch. Decoding is keyed by MenuNumber as
                    // well as the code.
                    string diagnosticString = DiagnosticDataManager.DecodeFunctionDiagnosticCode(MenuNumber, diagnosticCode, false);
                    // X4 sets a minimum width, so 0x2A prints as 0x002A and a code above 0xFFFF
                    // still prints all its digits.
                    return string.Format("0x{0:X4} - ", diagnosticCode) + diagnosticString;
                }
                else
                {
                    // The summary path pads to eight digits, so the full 32-bit code is always
                    // visible, e.g. 0x0000002A.
                    string diagnosticString = DiagnosticDataManager.GetSummaryString(diagnosticCode, false);
                    return string.Format("0x{0:X8} - ", diagnosticCode) + diagnosticString;
                }

            }
        }
    }
}
