namespace FenveZa.Connection
{
    /// <summary>
    /// The customisation state a device reports for one menu: its version (0 = not customised) and
    /// CRC. IsValid is false when the device did not answer for the menu.
    /// </summary>
    public struct MenuCustomisationData
    {
        public bool IsValid;

        public int Menu;

        public ushort Version;

        public uint Crc;
    }
}
