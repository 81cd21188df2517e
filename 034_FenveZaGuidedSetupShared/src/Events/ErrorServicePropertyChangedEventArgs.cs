/*
 * A property change notice that also carries the affected set of error service keys; the set is
 * stored as passed in.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Enums;

    public sealed class ErrorServicePropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public ErrorServicePropertyChangedEventArgs(HashSet<ErrorServiceKey> keys, string propertyName)
            : base(propertyName)
        {
            Keys = keys;
        }

        public HashSet<ErrorServiceKey> Keys { get; }
    }
}
