
/*
 * Parses one scope channel header from a frame: one data-size byte, one decimal-places byte and a
 * big-endian 32-bit scaling value, six bytes in all. CreateFrom advances both the read position
 * and the remaining length by the bytes it consumes.
 */
namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class contains a response to a parameter recorder upload.
    /// </summary>
    public class Scope01ChannelHeaderResponse
    {
#region Constants
#endregion
#region Properties

        public Scope01ChannelDefinition.T_DATA_SIZE DataSize { get; set; }
        
        public int DecimalPlaces { get; set; }

        public int Scaling { get; set; }

#endregion

        public static Scope01ChannelHeaderResponse CreateFrom(byte[] frame, ref int from, ref int length)
        {
            Scope01ChannelHeaderResponse response = null;
            // With fewer than six bytes left, the method returns null and leaves from and length
            // untouched.
            if (length < 6)
            {
                // File not long enough
            }
            else
            {
                response = new Scope01ChannelHeaderResponse();
                response.DataSize = (Scope01ChannelDefinition.T_DATA_SIZE)frame[from++];
                --length;
                response.DecimalPlaces = frame[from++];
                --length;
                response.Scaling = ByteManipulators.FromBigEndianBytesINT32(frame, ref from);
                length -= 4;
            }
            return response;
        }
    }
}
