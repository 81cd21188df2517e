/*
 * Same keys as AutoAndManualBoolMonitoringField but without Sto02State and Dio10State, so
 * RunDelayActive here is 10.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoAndManualBoolMonitoringField_C300PM
    {
        ManualRunInput,
        NotStopInput,
        AutoRunInput,
        Dio01State,
        Dio02State,
        Dio03State,
        Dio04State,
        Dio05State,
        Dio06State,
        Sto01State,
        RunDelayActive
    }
}
