using DevicesProducts = FenveZa.Devices.Products;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Product ids of the option cards the reference source selector looks for in a drive's slots, by card code.
    /// The MCi230 and the MCi 402/403 cards have no product id in the tree: they get option ids that no product
    /// uses (chosen), so no slot device matches them.
    /// </summary>
    internal static class SlotProductType
    {
        public const int FE01 = DevicesProducts.MCi200;
        public const int FI03 = DevicesProducts.MCi210;
        public const int FI02 = 0x10000 + DevicesProducts.ApplicationFamily + 98;
        public const int MCiCIA402 = 0x10000 + DevicesProducts.ApplicationFamily + 99;
    }
}
