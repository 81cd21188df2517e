/*
 * Delegate type for a callback that takes no arguments and returns nothing.
 */
namespace FenveZa.Parameters
{
    public delegate void RequestValuesEvent();
}
