/*
 * Two freeze inputs with implicit values, so Freeze1 is 0.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Enums
{
    public enum FreezeInputType
    {
        Freeze1,
        Freeze2
    }
}
