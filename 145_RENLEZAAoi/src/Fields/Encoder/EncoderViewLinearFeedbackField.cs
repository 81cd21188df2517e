/*
 * Internal single-member enum naming the P1 linear feedback setting.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderViewLinearFeedbackField
    {
        P1LinearFeedback,
    }
}
