/*
 * Field key enum holding a single feedback mode entry, RfcFbckMode.
 */
using System.Text;

namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderSetupViewFeedbackModeField
    {
        RfcFbckMode
    }
}
