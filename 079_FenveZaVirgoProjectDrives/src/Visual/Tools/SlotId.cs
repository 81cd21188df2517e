namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    /// <summary>
    /// Option families the listings tree leaves out. The slot expander's family id is not known here, so, as with
    /// the unknown product ids of FenveZa.Devices.Products, no slot device matches it.
    /// </summary>
    internal enum SlotId
    {
        Expander = -1
    }
}
