namespace FenveZa.Devices
{
    /// <summary>
    /// Drive family numbers as IFamily.Value gives them, for families views leave out.
    /// </summary>
    public static class DriveFamily
    {
        // No family in this product's device data (Products) is FI, so no family number is taken:
        // -1 matches none.
        public const int FI = -1;

        // The Commander drives' family, as the slot device names (063) tell them by: chosen as the Lithium family,
        // whose products (Commander S300, I500, ...) are Commanders; the other Commanders sit in other families.
        public const int Commander = Products.LithiumFamily;
    }
}
