/*
 * Unknown is -1, so Free is 0 and Constrained is 1.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    public enum FreeToMove
    {
        Unknown = -1,
        Free,
        Constrained
    }
}
