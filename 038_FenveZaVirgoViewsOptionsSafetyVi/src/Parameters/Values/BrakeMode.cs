/*
 * Four brake modes with implicit values 0 to 3, in declared order.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public enum BrakeMode
    {
        Operational = 0,
        Holding,
        Emergency,
        EmergencyStartupTimer,
    }
}
