using FenveZa.Devices;

namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewInfo
{
    /// <summary>
    /// The drive families the dashboard is offered for (whole-family product ids, FenveZa.Devices.Products).
    /// </summary>
    internal static class ProductType
    {
        public const int Mentor = Products.GT8;
        public const int Delta = Products.Olympian;
        public const int NewGeneration = Products.Helium;
        public const int NewGenDelta = Products.OlympianRefresh;
    }
}
