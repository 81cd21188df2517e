using FenveZa.Devices;

namespace FenveZa.Services.Parameters.ParameterFileConverters
{
    /// <summary>
    /// The products the converters tell apart (product ids as FenveZa.Devices.Products gives them).
    /// </summary>
    internal static class ProductType
    {
        public const int OLMentor200 = Products.UnidriveM200;
        public const int OLMentor300 = Products.UnidriveM300;
        public const int Commander200 = Products.CommanderC200;
        public const int Commander300 = Products.CommanderC300;

        // SI-IO Plus V1 (the older digital I/O module) and its successor SI-IO V2.
        public const int LegacyDIO = Products.SiIoPlus;
        public const int SiDI = Products.SiIoV2;
    }
}
