/*
 * Availability outcome codes with fixed explicit values 0 to 4; Unknown is the default.
 */
namespace FenveZa.Comms.UI.ViewModels
{
    public enum AvailabilityResult
    {
        Unknown     = 0,
        Available   = 1,
        NotAvailable= 2,
        DifferentSubnet = 3,
        IsCurrent   = 4
    }
}
