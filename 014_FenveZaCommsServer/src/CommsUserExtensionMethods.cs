/*
 * Decides whether a device at an address can be sent an identify request by first reading a slot
 * menu at a clone of that address. A blocking user gets the answer at once. A non-blocking user
 * gets AwaitResponse while the read is in flight, and its reply handler later sends or withholds
 * the original request carried inside the read.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.CommsServer.Internal;
using FenveZa.Comms;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Helper methods for the ICommsUser interface.
    /// </summary>
    public static class CommsUserExtensionMethods
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public static IdentifiableStatus CanIdentify(this ICommsUser user, CommsAddress address, ECMPUserRequest originalRequest = null)
        {
            // Only slots 1 to 3 are checked; any other slot, including 0, skips the read and
            // returns CanIdentify.
            if(address.Slot > 0 && address.Slot < 4)
            {
                CommsAddress module = address.Clone(0) as CommsAddress;
                if(module != null)
                {
                    //Slot1 = 15, Slot2 = 16, Slot3 = 17 - no offset at this stage
                    int menu = address.Slot + 14;

                    Logger.Log(NLog.LogLevel.Info, string.Format(SR.ECMPCanIdentifySlotCheck, menu.ToString()));

                    BlockingCommsUser blockingCommsUser = user as BlockingCommsUser;
                    if (blockingCommsUser != null)
                    {
                        ECMPReadResponse response;

                        // The read targets the cloned address at parameter 1, and only its reply
                        // is judged, through CanIdentifyResponse.
                        blockingCommsUser.Read(module, menu, 1, out response);

                        CanIdentifyResponse canIdentifyResponse = new CanIdentifyResponse(response);
                        return canIdentifyResponse.CanIdentify ? IdentifiableStatus.CanIdentify : IdentifiableStatus.NonIdentifiable;
                    }

                    INonBlockingCommsUser asyncCommsUser = user as INonBlockingCommsUser;
                    if (asyncCommsUser != null)
                    {
                        //Create Read request for the slot menu
                        ECMPCanIdentifyReadRequest request = new ECMPCanIdentifyReadRequest(menu, 1, new RequestAndAddress(address, originalRequest));

                        //for slot 3 request extension to include app slot
                        if(address.Slot == 3)
                        {
                            // Slot 3 thus reads menu 17 parameter 1 and also menu 17 parameter 10
                            // in the same request.
                            request.AddParameter(menu, 10);
                        }

                        T_STATUS status = asyncCommsUser.Read(module, request);
                        if (status == T_STATUS.OK)
                        {
                            return IdentifiableStatus.AwaitResponse;
                        }
                        else
                        {
                            // A failed send is only logged; control falls through to CanIdentify
                            // so the caller sends its request directly.
                            Logger.Log(NLog.LogLevel.Warn, string.Format(SR.ECMPCanIdentifyReadWarning, status.ToString()));
                        }
                    }
                }
            }

            return IdentifiableStatus.CanIdentify;
        }      
    }
}
