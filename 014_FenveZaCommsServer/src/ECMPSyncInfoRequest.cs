/*
 * Abstract base for sync-info requests. Subclasses supply the mode and the attribute collection,
 * and this class writes the two-byte header [mode, attribute count]. FromBytes reads the mode byte
 * and hands the rest of the frame to the matching subclass parser.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.CommsServer
{
    public abstract class ECMPSyncInfoRequest : ECMPUserRequest
    {
        public abstract T_SYNC_INFO_REQUEST_MODE Mode { get; }

        public abstract Collection<T_SYNC_INFO_ATTRIBUTE> Attributes { get; set; }

        /// <summary>
        /// Subclasses that override this method add their own bytes after these two.
        /// </summary>
        internal virtual byte[] ToBytes()
        {
            var list = new List<byte>();

            list.Add((byte)Mode);
            // The count is the collection size at the moment of serialising, cast to a byte.
            list.Add((byte)Attributes.Count);

            return list.ToArray();
        }

        internal static ECMPSyncInfoRequest FromBytes(byte[] b, ref int from)
        {
            var mode = (T_SYNC_INFO_REQUEST_MODE)b[from++];

            // Only GET and SET have parsers. The cursor has already passed the mode byte when a
            // subclass parser starts.
            switch (mode)
            {
                case T_SYNC_INFO_REQUEST_MODE.GET:
                    return EcmpSyncInfoGetRequest.FromBytes(b, ref from);

                case T_SYNC_INFO_REQUEST_MODE.SET:
                    return EcmpSyncInfoSetRequest.FromBytes(b, ref from);
            }
            // Any other mode returns null after the mode byte has been consumed.
            return null;
        }
    }
}
