using System;

namespace FenveZa.GuidedSetup.Shared.Attributes
{
    /// <summary>
    /// Marks a field whose value is checked against the application mode; false when the check
    /// does not apply to a single pump.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AppModeErrorCheckAttribute : Attribute
    {
        public AppModeErrorCheckAttribute(bool isSinglePumpApplicable)
        {
            IsSinglePumpApplicable = isSinglePumpApplicable;
        }

        public bool IsSinglePumpApplicable { get; }
    }
}
