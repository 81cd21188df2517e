using System;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields
{
    /// <summary>
    /// Marks a field with the motor control types it applies to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MotorControlFeedbackAttribute : Attribute
    {
        public MotorControlFeedbackAttribute(params MotorControlType[] motorControlTypes)
        {
            MotorControlTypes = motorControlTypes;
        }

        public MotorControlType[] MotorControlTypes { get; }
    }
}
