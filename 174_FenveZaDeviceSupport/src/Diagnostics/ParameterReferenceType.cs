/*
 * Declares two enums with explicit values: parameter reference kinds from alarm to trip date, and
 * slot menu types.
 */
namespace FenveZa.DeviceSupport.Diagnostics
{
    public enum ParameterReferenceType
    {
        Alarm = 0,
        AlarmFlags = 1,
        Status = 2,
        Trip = 3,
        TripHistory = 4,
        SubTrip = 5,
        TripTime = 6,
        TripDate = 7
    }

    public enum ParameterReferenceSlotMenuType
    {
        Core = 0,
        OptionSetup = 1,
        OptionApplication = 2,
    }
}
