/*
 * Progress of an operation, with Unknown as the zero default.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Events
{
    public enum ProgressStatus
    {
        Unknown,
        InProgress,
        Completed
    }
}
