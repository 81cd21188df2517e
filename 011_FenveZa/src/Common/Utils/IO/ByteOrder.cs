/*
 * Names the two byte orders: least significant byte first, or most significant byte first.
 */
namespace FenveZa.Common.Utils.IO
{
    public enum ByteOrder
    {
        LittleEndian, BigEndian
    }
}
