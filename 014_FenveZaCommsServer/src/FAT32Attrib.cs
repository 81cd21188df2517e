/*
 * Decodes a FAT directory-entry attribute byte into six flags, one per low bit, ignoring bits 6
 * and 7. For example, 0x21 sets ReadOnly and Archive, and 0x10 alone marks a subdirectory.
 */
namespace FenveZa.CommsServer
{
    public class FAT32Attrib
    {
        public FAT32Attrib()
        {
            ReadOnly = Hidden = System = VolumeLabel = SubDirectory = Archive = false;
        }

        public bool ReadOnly
        { get; set; }

        public bool Hidden
        { get; set; }

        public bool System
        { get; set; }

        public bool VolumeLabel
        { get; set; }

        public bool SubDirectory
        { get; set; }

        public bool Archive
        { get; set; }

        public static FAT32Attrib FromByte(byte B)
        {
            FAT32Attrib returnVal = new FAT32Attrib()
            {
                ReadOnly = ((B & 0x01) == 0x01),
                Hidden = ((B & 0x02) == 0x02),
                System = ((B & 0x04) == 0x04),
                VolumeLabel = ((B & 0x08) == 0x08),
                SubDirectory = ((B & 0x10) == 0x10),
                Archive = ((B & 0x20) == 0x20)
            };

            return returnVal;
        }
    }
}
