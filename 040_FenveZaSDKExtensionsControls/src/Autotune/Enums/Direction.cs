/*
 * Direction choice, where Unknown is the zero default value.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Enums
{
    public enum Direction
    {
        Unknown,
        Forward,
        Reverse
    }
}
