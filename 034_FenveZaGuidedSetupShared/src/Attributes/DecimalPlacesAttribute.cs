using System;

namespace FenveZa.GuidedSetup.Shared.Attributes
{
    /// <summary>
    /// Number of decimal places a field's parameter is shown with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DecimalPlacesAttribute : Attribute
    {
        public DecimalPlacesAttribute(int decimalPlaces)
        {
            DecimalPlaces = decimalPlaces;
        }

        public int DecimalPlaces { get; }
    }
}
