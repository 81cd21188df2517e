/*
 * Parses the header of a scope response: four single-byte fields, then up to 16 per-channel
 * headers. Each channel header is read by Scope01ChannelHeaderResponse.CreateFrom, which advances
 * the shared offset and remaining length by ref.
 */
using System.Collections.Generic;
using System;

namespace FenveZa.CommsServer
{
    public class Scope01ResponseHeader
    {
        private const int MAX_SCOPE_01_HEADER_RESPONSE_SIZE = 100;

        public int HeaderSizeBytes { get; set; }
        public int SampleTime { get; set; }
        public bool TimeStamp16Bits { get; set; }
        public int NumberOfBytesInScopeRecord { get; set; }
        public List<Scope01ChannelHeaderResponse> ChannelHeaderResponses { get; set; }

        public bool AnyDigitalChannelsEnabled
        {
            get
            {
                bool anyDigitalChannelsEnabled = false;

                if (ChannelHeaderResponses != null)
                {
                    // Channels 0–7 are skipped. Entries from index 8 on are the digital positions,
                    // matching the layout Scope01SetupData writes, and any non-zero DataSize among
                    // them counts as enabled.
                    for (int channelIndex = 8; channelIndex < this.ChannelHeaderResponses.Count; channelIndex++)
                    {
                        if (ChannelHeaderResponses[channelIndex].DataSize != 0)
                        {
                            anyDigitalChannelsEnabled = true;
                            break;
                        }
                    }
                }

                return anyDigitalChannelsEnabled;
            }
        }

        public static Scope01ResponseHeader CreateFrom(byte[] frame, int from, int length)
        {
            Scope01ResponseHeader rsp = null;

            // A frame shorter than 100 bytes yields null rather than a partial header.
            if (length >= MAX_SCOPE_01_HEADER_RESPONSE_SIZE)
            {
                rsp = new Scope01ResponseHeader();
                rsp.HeaderSizeBytes = frame[from++];
                rsp.SampleTime = frame[from++];

                // Only the value 1 selects 16-bit timestamps; 0 or any other byte means false.
                if (frame[from++] == 1)
                    rsp.TimeStamp16Bits = true;
                else
                    rsp.TimeStamp16Bits = false;

                rsp.NumberOfBytesInScopeRecord = frame[from++];
                rsp.ChannelHeaderResponses = new List<Scope01ChannelHeaderResponse>();
                Scope01ChannelHeaderResponse p = Scope01ChannelHeaderResponse.CreateFrom(frame, ref from, ref length);

                // Reading stops at the first null channel header or once 16 have been kept.
                while (p != null && rsp.ChannelHeaderResponses.Count < 16)
                {
                    rsp.ChannelHeaderResponses.Add(p);
                    p = Scope01ChannelHeaderResponse.CreateFrom(frame, ref from, ref length);
                }
            }

            return rsp;
        }
    }
}
