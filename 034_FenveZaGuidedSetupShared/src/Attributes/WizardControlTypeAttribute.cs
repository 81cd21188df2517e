/*
 * Lets a field name the wizard control its parameter is edited with. The attribute applies to
 * fields only.
 */
using System;

namespace FenveZa.GuidedSetup.Shared.Attributes
{
    /// <summary>
    /// The kind of wizard control a field's parameter is edited with.
    /// </summary>
    public enum WizardControlType
    {
        Time,
        CurrentThreshold,
        SpeedThreshold,
        LevelBand,
        LevelBandUu,
        FlowBand,
        LevelIncrement,
        LevelIncrementUu,
        LevelReductionUu
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class WizardControlTypeAttribute : Attribute
    {
        public WizardControlTypeAttribute(WizardControlType controlType)
        {
            // Set only here; the property has no setter, so it never changes afterwards.
            ControlType = controlType;
        }

        public WizardControlType ControlType { get; }
    }
}
