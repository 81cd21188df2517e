namespace RENLEZA.Aoi.DataModel
{
    using FenveZa.Common.Devices;

    /// <summary>
    /// Data associated to a drive mode.
    /// </summary>
    public abstract class DriveModeDataModelBase
    {
        /// <summary>
        /// The <see cref="DriveModes"/> associated to this drive mode data.
        /// </summary>
        public DriveModes DriveMode { get; set; }

        /// <summary>
        /// The Drive Family ID associated to this drive mode data.
        /// </summary>
        public int DriveFamilyID { get; set; }
    }
}
