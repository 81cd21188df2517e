using FenveZa.Devices;

namespace FenveZa.Services.Parameters.SPParameterFileConverter
{
    /// <summary>
    /// Target drives that pick the legacy conversion rules (product ids as FenveZa.Devices.Products gives them).
    /// </summary>
    internal static class DriveProducts
    {
        // Commander SK files convert to the Olympian drives (Unidrive M100..M400, Commander C200/C300).
        public const int UnidriveSK = Products.Olympian;

        // Energy/elevator E300.
        public const int Elv = Products.ElevatorE300;

        // Not among this suite's products and their ids are not known here, so no classifier matches them.
        public const int Affinity = -1;
        public const int AffinityMa = -1;
        public const int Bamass4001403 = -1;
    }
}
