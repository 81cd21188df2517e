/*
 * PropertyChangedEventArgs that also carries the previous and current values of the property,
 * typed by T, so handlers can compare them without casting.
 */
namespace RENLEZA.Aoi.Events
{
    using System.ComponentModel;

    public sealed class PropertyChangedExtendedEventArgs<T> : PropertyChangedEventArgs
    {
        public T PreviousValue { get; }
        public T CurrentValue { get; }

        public PropertyChangedExtendedEventArgs(string propertyName, T previousValue, T currentValue)
            : base(propertyName)
        {
            PreviousValue = previousValue;
            CurrentValue = currentValue;
        }
    }
}
