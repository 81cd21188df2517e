/*
 * Holds the single F600 PID feedback-loss field, PresetReference3.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidFeedbackLossField
    {
        PresetReference3
    }
}
