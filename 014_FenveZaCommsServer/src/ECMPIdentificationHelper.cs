/*
 * Shared identification values: a ready-made timed-out response and two lists of module numbers,
 * where the second list includes every entry of the first.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer.Internal;

namespace FenveZa.CommsServer
{
    public static class ECMPIdentificationHelper
    {
        public static MessageQueueResponse TimeoutResponse
        {
            get
            {
                // A fresh object is built on every read, so a caller can change the one it
                // receives without affecting anyone else.
                return new MessageQueueResponse { Response = null, Status = T_RESPONSE_STATUS.RESPONSE_TIMED_OUT };
            }
        }

        /// <summary>
        /// Identify safety modules
        /// </summary>
        public static IEnumerable<int> SafetyModules = new List<int> { 502, 503 };

        /// <summary>
        /// Identify modules which do not support ECMP versions of Identify
        /// </summary>
        public static IEnumerable<int> NonEcmpIdentifyModules = new List<int> { 105 }.Concat(SafetyModules);
    }
}
