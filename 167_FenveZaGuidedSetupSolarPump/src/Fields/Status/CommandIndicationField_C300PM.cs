/*
 * The same first five keys as CommandIndicationField, without Sto02State and Dio10State.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum CommandIndicationField_C300PM
    {
        AutoRunInput,
        ManualRunInput,
        NotStopInput,
        CleanManualInput,
        Sto01State
    }
}
