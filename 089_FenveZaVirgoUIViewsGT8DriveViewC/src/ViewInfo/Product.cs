using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo
{
    /// <summary>
    /// Drive derivatives the GT8 ramps view (104) checks classifiers against. Gt8DriveA is the GT8 drive
    /// itself (the whole GT8 family, see <see cref="Products.GT8"/>); the other derivatives' ids are not
    /// known here, so, as with Products.Unidrive_SP, no classifier matches them. The logic function
    /// view (101) checks GTDrive (the GT8 drive, as Gt8DriveA) and VendorDrive, Unidrive and Gemini.
    /// </summary>
    public static class Product
    {
        public const int Gt8DriveA = Products.GT8;
        public const int Gd8DriveA = -1;
        public const int Gt8DriveK = -1;
        public const int Gt8DriveL = -1;
        public const int Gt8DriveR = -1;
        public const int Gt8DriveX = -1;
        public const int GTDrive = Products.GT8;
        public const int VendorDrive = -1;
        public const int Unidrive = -1;
        public const int Gemini = -1;
    }
}
