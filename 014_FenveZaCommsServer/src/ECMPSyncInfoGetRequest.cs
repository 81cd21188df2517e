/*
 * Describes a sync-info GET, meaning which attributes to read. The default constructor asks for
 * fourteen attributes, Empty asks for none, and the other constructor copies any sequence it is
 * given. ToBytes appends one byte per attribute after the mode-and-count header written by the
 * base class. FromBytes rebuilds a request from the count and attribute bytes that follow the mode
 * byte.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.CommsServer
{
    public class EcmpSyncInfoGetRequest : ECMPSyncInfoRequest
    {
        /// <summary>
        /// These fourteen attributes are exactly the fourteen that ECMPSyncInfoResponse has a
        /// decoding case for.
        /// </summary>
        public EcmpSyncInfoGetRequest()
            : this(new T_SYNC_INFO_ATTRIBUTE[]
            {
            T_SYNC_INFO_ATTRIBUTE.SYNC_STATUS,
            T_SYNC_INFO_ATTRIBUTE.GRANDMASTER_EUI,
            T_SYNC_INFO_ATTRIBUTE.MOTION_CYCLE_TIME,
            T_SYNC_INFO_ATTRIBUTE.JITTER_FROM_GM,
            T_SYNC_INFO_ATTRIBUTE.JITTER_THRESHOLD,
            T_SYNC_INFO_ATTRIBUTE.PTP_TIME,
            T_SYNC_INFO_ATTRIBUTE.PROTOCOL_LAYER,
            T_SYNC_INFO_ATTRIBUTE.DELAY_METHOD,
            T_SYNC_INFO_ATTRIBUTE.ONE_STEP_TWO_STEP,
            T_SYNC_INFO_ATTRIBUTE.INHIBIT_DRIVE_SYNC,
            T_SYNC_INFO_ATTRIBUTE.PREFERRED_SYNC_MASTER,
            T_SYNC_INFO_ATTRIBUTE.CLOCK_DOMAIN,
            T_SYNC_INFO_ATTRIBUTE.SYNC_STABLE_WINDOW,
            T_SYNC_INFO_ATTRIBUTE.IS_GRANDMASTER
            })
        {
        }

        public static EcmpSyncInfoGetRequest Empty()
        {
            // Passing null takes the constructor's skip branch and gives an empty list. ToBytes
            // then yields only the mode byte and a count of 0.
            return new EcmpSyncInfoGetRequest(null);
        }

        /// <summary>
        /// The collection is initialised at its declaration so the constructor can add to it.
        /// Duplicates and order are kept as given.
        /// </summary>
        private Collection<T_SYNC_INFO_ATTRIBUTE> _attributes = new Collection<T_SYNC_INFO_ATTRIBUTE>();

        /// <summary>
        /// The attributes are copied one by one, so the caller's sequence is not kept.
        /// </summary>
        public EcmpSyncInfoGetRequest(IEnumerable<T_SYNC_INFO_ATTRIBUTE> attributes)
        {
            if (attributes != null)
            {
                foreach (var attribute in attributes)
                {
                    _attributes.Add(attribute);
                }
            }
        }

        public override T_SYNC_INFO_REQUEST_MODE Mode
        {
            get { return T_SYNC_INFO_REQUEST_MODE.GET; }
        }

        public override Collection<T_SYNC_INFO_ATTRIBUTE> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        /// <summary>
        /// The base class writes [mode, count] from Attributes.Count, so the count always matches
        /// the bytes that follow. Example: two attributes give [GET, 2, first, second].
        /// </summary>
        internal override byte[] ToBytes()
        {
            var frame = new List<byte>();

            frame.AddRange(base.ToBytes());

            foreach (var attr in Attributes)
            {
                frame.Add((byte)attr);
            }

            return frame.ToArray();
        }

        /// <summary>
        /// Expects from to point just past the mode byte, which ECMPSyncInfoRequest.FromBytes has
        /// already consumed, and leaves from after the last attribute byte. The new modifier hides
        /// the base static method of the same name.
        /// </summary>
        internal static new EcmpSyncInfoGetRequest FromBytes(byte[] b, ref int from)
        {
            byte noOfEntries = b[from++];
            List<T_SYNC_INFO_ATTRIBUTE> attributes = new List<T_SYNC_INFO_ATTRIBUTE>(noOfEntries);

            for (byte i = 0; i < noOfEntries; i++)
            {
                attributes.Add((T_SYNC_INFO_ATTRIBUTE)b[from++]);
            }

            return new EcmpSyncInfoGetRequest(attributes);
        }
    }
}
