/*
 * Field key enum with one entry for P1 linear feedback.
 */
using System.Text;

namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderViewLinearFeedbackField
    {
        P1LinearFeedback,
    }
}
