/*
 * Whether a step is running, with Unknown as the zero default.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    public enum StepStatus
    {
        Unknown,
        Running,
        NotRunning
    }
}
