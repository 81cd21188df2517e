namespace FenveZa.PropertyCollection
{
    /// <summary>
    /// A named text property. Persistent properties are saved with the device; NoClone ones are
    /// left out when the device is copied.
    /// </summary>
    public class PropertyItem
    {
        public PropertyItem(string name, string value, bool persistent = false, bool noClone = false)
        {
            Name = name;
            Value = value;
            Persistent = persistent;
            NoClone = noClone;
        }

        public string Name { get; }

        public string Value { get; }

        public bool Persistent { get; }

        public bool NoClone { get; }
    }
}
