namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels
{
    /// <summary>
    /// Unlike KeyValuePair this is a class, so the pair itself may be null and both parts can be
    /// changed.
    /// </summary>
    public class NullableKeyValuePair<TKey, TValue>
    {
        public NullableKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
