namespace RENLEZA.Aoi.Constants
{
    // Port numbers used on the Helium drive
    public enum DevicePortNumber
    {
        /// <summary>
        /// Explicit values fix each port number, so reordering the members keeps them unchanged.
        /// </summary>
        DriveP1 = 0,
        DriveP2 = 1,
        UniversalP1 = 2,
        UniversalP2 = 3,
        SiP1 = 4,
    }
}
