/*
 * Names preset reference 3 as the PID feedback loss field.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidFeedbackLossField
    {
        PresetReference3,
    }

}
