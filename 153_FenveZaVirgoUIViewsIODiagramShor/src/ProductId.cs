using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.IODiagramShortcuts
{
    /// <summary>
    /// The products the I/O diagram shortcuts choose drives by. Unidrive M is the GT8 family (see
    /// <see cref="Products.Unidrive"/>); the other products' ids are given nowhere in the tree, so, as with
    /// Products.Unidrive_SP, no classifier matches them (chosen).
    /// </summary>
    public static class ProductId
    {
        public const int Unidrive_M = Products.Unidrive;
        public const int Unidrive_M_S = -1;
        public const int Unidrive_Hi = -1;
        public const int Digitax_ST = -1;
        public const int Digitax_STM = -1;
        public const int Entri = -1;
        public const int Servotronix = -1;
        public const int IMD = -1;
        public const int SMD = -1;
        public const int Orion = -1;
    }
}
