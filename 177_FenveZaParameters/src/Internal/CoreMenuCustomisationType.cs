/*
 * Five implicit members, numbered 0 to 4 in declaration order.
 */
namespace FenveZa.Parameters.Internal
{
    internal enum CoreMenuCustomisationType
    {
        PowerStage,
        ControlBoard,
        InternalIOOption,
        PositionFeedbackInterface,
        Derivative
    }
}
