/*
 * Decodes one scope record from a read buffer using the response header. A record holds a 16- or
 * 8-bit timestamp and eight analogue channel values, each read according to its channel header. If
 * any digital channel is enabled, one more byte follows, and it is unpacked into eight 0/1 values.
 * Values are stored as boxed objects: doubles, except that 32-bit composite channels are boxed
 * ints. from is advanced past the bytes consumed.
 */
namespace FenveZa.CommsServer
{
    using System.Collections.Generic;

    /// <summary>
    /// This class contains a response to a parameter recorder upload.
    /// </summary>
    public class Scope01Record
    {
#region Constants
#endregion
#region Properties
        public ushort Timestamp { get; set; }

        public List<object> ChannelData { get; set; }
#endregion
        public static Scope01Record CreateFrom(Scope01ResponseHeader header, byte[] frame, ref int from, int length)
        {
            Scope01Record response = null;
            // length is the number of bytes still unread. The header must hold exactly 16 channel
            // headers, although only the first eight are used here. If any check fails, the method
            // returns null and leaves from unchanged.
            if (header == null || length < header.NumberOfBytesInScopeRecord || header.ChannelHeaderResponses == null || header.ChannelHeaderResponses.Count != 16)
            {
                // No header
                // File not long enough
            }
            else
            {
                response = new Scope01Record();
                if (header.TimeStamp16Bits)
                {
                    ushort ustemp;
                    ByteManipulators.FromBigEndianBytesUINT16(frame, ref from, out ustemp);
                    response.Timestamp = ustemp;
                }
                else
                {
                    byte ustemp = frame[from++];
                    response.Timestamp = ustemp;
                }

                response.ChannelData = new List<object>();

                // A disabled channel, or a data size outside the enum, consumes no bytes and
                // yields 0.0.
                for (int i = 0; i < 8; ++i)
                {
                    Scope01ChannelHeaderResponse channelHeaderResponse = header.ChannelHeaderResponses[i];
                    object dataResponse = 0.0;
                    int temp;
                    switch (channelHeaderResponse.DataSize)
                    {
                        case Scope01ChannelDefinition.T_DATA_SIZE.DISABLED:
                            dataResponse = 0.0;
                            break;

                        case Scope01ChannelDefinition.T_DATA_SIZE.BIT_1:
                            ByteManipulators.FromBigEndianBytesINT8(frame, ref from, out temp);
                            // Any nonzero raw value becomes 1.0.
                            if (temp == 0)
                            {
                                dataResponse = 0.0;
                            }
                            else
                            {
                                dataResponse = 1.0;
                            }
                            break;

                        case Scope01ChannelDefinition.T_DATA_SIZE.SIGNED_8_BIT:
                            ByteManipulators.FromBigEndianBytesINT8(frame, ref from, out temp);
                            if (channelHeaderResponse.Scaling == 0)
                            {
                                dataResponse = (double)temp;
                            }
                            else
                            {
                                // The 8-bit raw value is multiplied by 2^24 and divided by
                                // Scaling. For example, a raw value of 2 with scaling 16777216
                                // gives 2.0. A scaling of zero passes the raw value through
                                // unchanged.
                                dataResponse = temp * 16777216.0 / channelHeaderResponse.Scaling;
                            }
                            break;

                        case Scope01ChannelDefinition.T_DATA_SIZE.SIGNED_16_BIT:
                            ByteManipulators.FromBigEndianBytesINT16(frame, ref from, out temp);
                            if (channelHeaderResponse.Scaling == 0)
                            {
                                dataResponse = (double)temp;
                            }
                            else
                            {
                                // The 16-bit raw value is multiplied by 65536 and divided by
                                // Scaling. For example, a raw value of 100 with scaling 6553600
                                // gives 1.0.
                                dataResponse = temp * 65536.0 / channelHeaderResponse.Scaling;
                            }
                            break;

                        case Scope01ChannelDefinition.T_DATA_SIZE.SIGNED_32_BIT:
                            ByteManipulators.FromBigEndianBytesINT32(frame, ref from, out temp);
                            // The conditional mixes int and double, so the boxed result is a
                            // double in both branches.
                            dataResponse = channelHeaderResponse.Scaling == 0 ? temp : (double)(temp * 1.0 / channelHeaderResponse.Scaling);
                            break;

                        case Scope01ChannelDefinition.T_DATA_SIZE.SIGNED_32_BIT_COMPOSITE:
                            ByteManipulators.FromBigEndianBytesINT32(frame, ref from, out temp);
                            // The composite value is boxed as an int, not a double.
                            dataResponse = temp;
                            break;
                    }
                    response.ChannelData.Add(dataResponse);
                }

                if (header.AnyDigitalChannelsEnabled)
                {
                    byte digitals = frame[from++];
                    for (int i = 0; i < 8; ++i)
                    {
                        // Bit i of the byte becomes entry 8 + i. For example, 0x05 yields 1, 0, 1,
                        // 0, 0, 0, 0, 0.
                        double oneOrZero = (digitals & (1 << i)) >> i;
                        response.ChannelData.Add(oneOrZero);
                    }
                }
            }
            return response;
        }
    }
}
