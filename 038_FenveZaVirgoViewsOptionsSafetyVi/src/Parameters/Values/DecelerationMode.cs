/*
 * Three deceleration modes with implicit values 0 to 2, so Immediate is the default.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public enum DecelerationMode
    {
        Immediate,
        Rate,
        Time,
    }
}
