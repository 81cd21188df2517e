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
    }
}
