/*
 * Property-changing event data with a settable Cancel flag for handlers; the generic subclass adds
 * the original and new values, typed by T.
 */
namespace RENLEZA.Aoi.Events
{
    using System.ComponentModel;

    internal class PropertyChangingCancelEventArgs : PropertyChangingEventArgs
    {
        /// <summary>
        /// Defaults to false until a handler sets it.
        /// </summary>
        public bool Cancel { get; set; }

        public PropertyChangingCancelEventArgs(string propertyName)
            : base(propertyName)
        {
        }
    }

    internal sealed class PropertyChangingCancelEventArgs<T> : PropertyChangingCancelEventArgs
    {
        public T OriginalValue { get; }
        public T NewValue { get; }
        public PropertyChangingCancelEventArgs(string propertyName, T originalValue, T newValue)
            : base(propertyName)
        {
            OriginalValue = originalValue;
            NewValue = newValue;
        }
    }
}
