/*
 * Fallback autotune type with Value and Identifier 0 and an empty disclaimer. It reports itself
 * applicable in every mode but is never valid, so callers that check IsValid always reject it.
 */
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class UnknownAutotuneType : IAutotuneType
    {
        public bool IsApplicable()
        {
            return true;
        }

        public string Caption => SR.Unknown;

        public int Value => 0;

        public long Identifier => Value;

        public string Disclaimer => "";

        public bool IsValid()
        {
            return false;
        }
    }
}
