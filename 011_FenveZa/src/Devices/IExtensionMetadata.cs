namespace FenveZa.Devices
{
    /// <summary>
    /// Metadata of a device plug-in export: the name it is looked up by and the family or products
    /// it serves.
    /// </summary>
    public interface IExtensionMetadata
    {
        string Name { get; }

        int Family { get; }

        int[] Products { get; }

        bool IsProductSpecific { get; }
    }
}
