/*
 * Seven command indication keys: the run, stop and clean inputs first, then Sto01State, Sto02State
 * and Dio10State as 4 to 6.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum CommandIndicationField
    {
        AutoRunInput,
        ManualRunInput,
        NotStopInput,
        CleanManualInput,
        Sto01State,
        Sto02State,
        Dio10State
    }
}
