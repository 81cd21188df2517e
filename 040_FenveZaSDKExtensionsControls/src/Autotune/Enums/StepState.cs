/*
 * Outcome of a step, where Unknown is the zero default value.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    public enum StepState
    {
        Unknown,
        NotRun,
        RunOk,
        Tripped,
        UserCanceled
    }
}
