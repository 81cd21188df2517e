using System.ComponentModel.Composition;

namespace FenveZa.Services.Devices.DeviceManager
{
    /// <summary>
    /// Exported under its interface, yet only the four-argument constructor exists, so the
    /// composition container has no parameterless or importing constructor to build it with.
    /// </summary>
    [Export(typeof(IDriveGroupDetail))]
    public class DriveGroupDetail : IDriveGroupDetail
    {
        #region Properties (Interface)
        public int Family { get; }

        public int Product { get; }

        public bool Exclude { get; }

        public bool Legacy { get; }
        #endregion Properties (Interface)

        #region Constructors

        /// <summary>
        /// Creates a drive group detail; non-excluded and non-legacy by default
        /// </summary>
        /// <param name="family"></param>
        /// <param name="product"></param>
        /// <param name="exclude"></param>
        /// <param name="legacy"></param>
        public DriveGroupDetail(int family, int product, bool exclude = false, bool legacy = false)
        {
            // All four values are set only here and are read-only afterwards, so a group detail
            // never changes once created.
            Family  = family;
            Product = product;
            Exclude = exclude;
            Legacy  = legacy;
        }

        #endregion Constructors
    }
}
