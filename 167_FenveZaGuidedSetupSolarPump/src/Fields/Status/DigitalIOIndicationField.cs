/*
 * Status keys for Dio01State through Dio06State, numbered 0 to 5.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum DigitalIOIndicationField
    {
        Dio01State,
        Dio02State,
        Dio03State,
        Dio04State,
        Dio05State,
        Dio06State
    }
}
