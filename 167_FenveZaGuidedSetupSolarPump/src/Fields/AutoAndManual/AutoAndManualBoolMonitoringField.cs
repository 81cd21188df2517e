/*
 * Boolean monitoring keys numbered from 0 in declaration order, so RunDelayActive is 12.
 * Reordering the members changes every value after the change.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoAndManualBoolMonitoringField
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
        Sto02State,
        Dio10State,
        RunDelayActive
    }
}
