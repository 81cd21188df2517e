using FenveZa.Devices;

namespace FenveZa.GuidedSetup.SolarPump
{
    /// <summary>
    /// Product codes of the drives the solar pump setup treats apart (for IsOneOf).
    /// </summary>
    internal static class Product
    {
        public const int Commander_C200 = Products.CommanderC200;
        public const int Commander_C300 = Products.CommanderC300;
        public const int Commander_C300PM = Products.CommanderC300PM;
        public const int Unidrive_M700 = Products.UnidriveM700;
        public const int Unidrive_M701 = Products.UnidriveM701;
        public const int Unidrive_M702 = Products.UnidriveM702;
    }
}
