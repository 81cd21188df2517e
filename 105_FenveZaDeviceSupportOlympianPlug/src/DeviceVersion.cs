using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Olympian.Plugins
{
    /// <summary>
    /// The family the family-wide plugins register for.
    /// </summary>
    public static class DeviceVersion
    {
        public const int Base = Products.OlympianFamily;
    }

    /// <summary>
    /// Products the product-specific plugins register for.
    /// </summary>
    public enum Family
    {
        HS = Products.UnidriveHs30,
    }
}
