/*
 * Internal single-member enum naming the RFC feedback mode setting.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderSetupViewFeedbackModeField
    {
        RfcFbckMode
    }
}
