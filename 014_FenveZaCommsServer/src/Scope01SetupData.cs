/*
 * Builds the setup request for a 16-channel scope capture and serialises it into a fixed 136-byte
 * payload. The constructor fills the channel list with 16 default definitions. Positions 0–7 are
 * analogue, filled in order by AddAnalogueChannel, and positions 8–15 are digital, filled in order
 * by AddDigitalChannel. Both methods replace a default definition in place and return false once
 * their eight positions are used. ToBytes then writes the sample rate, the timestamp flag and all
 * 16 channel entries, used or not.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class Scope01SetupData
    {
        /// <summary>
        /// Indexed by channel position; the Add methods overwrite entries rather than append, so
        /// the list keeps its length.
        /// </summary>
        private List<Scope01ChannelDefinition> _channelDefinitions;

        public const int MAX_NUMBER_OF_CHANNELS = 16;
        public const int MAX_NUMBER_OF_ANALOGUE_CHANNELS = 8;

        /// <summary>
        /// Next free analogue position, and for digital the offset past position 8. Neither is ever
        /// decremented, so channels cannot be removed through this class.
        /// </summary>
        private int _analogueChannelCount;
        private int _digitalChannelCount;

        public int SampleRate { get; set; }

        public int AnalogueChannelCount
        {
            get { return _analogueChannelCount; }
        }

        public int DigitalChannelCount
        {
            get { return _digitalChannelCount; }
        }

        public List<Scope01ChannelDefinition> ChannelDefinitions
        {
            get { return _channelDefinitions; }
        }

        public bool Timestamp16BitsRequired { get; set; }

        public Scope01SetupData()
        {
            SampleRate = 0;
            // 16-bit timestamps are requested unless a caller clears this before ToBytes.
            Timestamp16BitsRequired = true;

            _channelDefinitions = new List<Scope01ChannelDefinition>();
            _analogueChannelCount = 0;
            _digitalChannelCount = 0;

            // Create 16 channel definitions.
            // any unused analogue channels will return a sampel of 0
            for (int Index = 0; Index < MAX_NUMBER_OF_CHANNELS; Index++)
            {
                Scope01ChannelDefinition Definition = new Scope01ChannelDefinition();
                _channelDefinitions.Add(Definition);
            }
        }

        public bool AddAnalogueChannel(int slot, int menu, int param, Scope01ChannelDefinition.T_DATA_SIZE requiredDataSize, int maximum)
        {
            if (_analogueChannelCount < MAX_NUMBER_OF_ANALOGUE_CHANNELS)
            {
                Scope01ChannelDefinition Definition = new Scope01ChannelDefinition
                                                            {
                                                                Slot = slot,
                                                                Menu = menu,
                                                                Param = param,
                                                                RequiredDataSize = requiredDataSize,
                                                                Maximum = maximum
                                                            };
                _channelDefinitions[_analogueChannelCount] = Definition;
                _analogueChannelCount++;
                return true;
            }
            return false;
        }

        public bool AddDigitalChannel(int slot, int menu, int param)
        {
            // The analogue limit of 8 also bounds digital channels, since positions 8–15 give
            // exactly eight digital slots.
            if (_digitalChannelCount < MAX_NUMBER_OF_ANALOGUE_CHANNELS)
            {
                Scope01ChannelDefinition Definition = new Scope01ChannelDefinition
                                                            {
                                                                Slot = slot,
                                                                Menu = menu,
                                                                Param = param,
                                                                RequiredDataSize = Scope01ChannelDefinition.T_DATA_SIZE.BIT_1,
                                                            };
                // The third digital channel has _digitalChannelCount 2, so it lands at position 8
                // + 2 = 10.
                _channelDefinitions[MAX_NUMBER_OF_ANALOGUE_CHANNELS + _digitalChannelCount] = Definition;
                _digitalChannelCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Size is 2 header bytes + 6 reserved + 16 channels × 8 bytes = 136. Each channel is four
        /// single bytes followed by a 32-bit maximum written by
        /// ByteManipulators.ToBigEndianBytesINT32, which moves Index on by ref.
        /// </summary>
        public byte[] ToBytes()
        {
            int Index = 0;

            //INT8 SampleRate
            //INT8	Timestamp16 [0 - disable, 1 - enable]
            //INT8  reserved[6]
            //ChannelDataRequest[16]{
            //INT8    Slot
            //INT8    Menu
            //INT8    Param
            //INT8    Number of Bytes requested
            //INT32   Max Value

            byte[] Payload = new byte[2 + 6 + (16 * 8)];
            // Casts to byte keep only the low eight bits, so a SampleRate of 300 is sent as 44;
            // the same applies to Slot, Menu and Param below.
            Payload[Index++] = (byte)(SampleRate);
            Payload[Index++] = (byte)(Timestamp16BitsRequired ? 1 : 0);
            Payload[Index++] = 0;
            Payload[Index++] = 0;
            Payload[Index++] = 0;
            Payload[Index++] = 0;
            Payload[Index++] = 0;
            Payload[Index++] = 0;
            for (int ChannelIndex = 0; ChannelIndex < MAX_NUMBER_OF_ANALOGUE_CHANNELS; ChannelIndex++)
            {
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Slot);
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Menu);
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Param);
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].RequiredDataSize);
                // Analogue entries carry their Maximum; the digital entries below always send 0 in
                // this field.
                ByteManipulators.ToBigEndianBytesINT32(Payload, ref Index, _channelDefinitions[ChannelIndex].Maximum);
            }
            for (int ChannelIndex = MAX_NUMBER_OF_ANALOGUE_CHANNELS; ChannelIndex < MAX_NUMBER_OF_CHANNELS; ChannelIndex++)
            {
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Slot);
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Menu);
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].Param);
                // RequiredDataSize is sent as its byte value; digital channels added by
                // AddDigitalChannel use BIT_1.
                Payload[Index++] = (byte)(_channelDefinitions[ChannelIndex].RequiredDataSize);
                ByteManipulators.ToBigEndianBytesINT32(Payload, ref Index, 0);
            }
            return Payload;
        }
    }
}
