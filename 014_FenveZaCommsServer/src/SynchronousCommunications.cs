using System;
using System.Linq;
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Communications class providing blocking methods for all ECMP communications
    /// </summary>
    /// <remarks>
    /// The SynchronousCommunications class is an autonomous class which provides blocking methods for ECMP
    /// communications.  In a standard ECMP environment for communicating with a product it is recommend to consider an
    /// alternative approach using a non-blocking ICommsUser for example the EventDrivenCommsUser.  The examples
    /// provided in the kernel are intended for simple one time communications with a product to read / write a small
    /// number of parameters for example.
    /// The protocol port used for communicating with the product needs to be specified as one of the method parameters
    /// </remarks>
    public static class SynchronousCommunications
    {
        #region Synchronous Methods

        /// <summary>
        /// Sets the timeouts used for comms
        /// </summary>
        /// <param name="TheTimeouts">Timeouts in ms</param>
        public static void SetTimeouts(CommunicationsTimeouts TheTimeouts)
        {
            // The timeouts are set process-wide, so they affect every request, not just these
            // helpers.
            ECMPMessageRequestBase.SetTimeouts(TheTimeouts);
        }

        /// <summary>
        /// Current timeout setting
        /// </summary>
        /// <returns>Timeouts</returns>
        public static CommunicationsTimeouts Timeouts()
        {
            return ECMPMessageRequestBase.Timeouts();
        }

        /// <summary>
        /// Maximum message size which can be transmitted as an ECMPCompound request.
        /// </summary>
        public static int MaxTransmitBufferSizeBytes
        {
            get { return ECMPTxRxLayer.MaxTransmitBuffer; }
        }

        /// <summary>
        /// Perform a synchronous compound communications transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Compound request object</param>
        /// <param name="Response">Compound details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Compound(Protocol TheProtocol, CommsAddress Address, ECMPCompoundRequest Request, out ECMPCompoundResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            // Each call opens and disposes its own blocking user, so the port is held only while
            // the call runs.
            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                // If Go fails, Result stays FAILED_TO_TRANSMIT and Response stays null.
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Compound(Address, Request, out Response);
                }
            }

            return Result;
        }


        /// <summary>
        /// Perform a synchronous identify transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Identify request object</param>
        /// <param name="Response">Identify details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Identify(Protocol TheProtocol, CommsAddress Address, ECMPIdentifyRequest Request, out ECMPIdentifyResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Identify(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous info transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Info request object</param>
        /// <param name="Response">Info details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Info(Protocol TheProtocol, CommsAddress Address, ECMPInfoRequest Request, out ECMPInfoResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Info(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous interrogate announcement transaction.
        /// </summary>
        /// <remarks>
        /// This transaction is normally sent as a broadcast to establish the number of modules attached to the comms
        /// link along with some basic information about them.  Careful consideration is needed before using this
        /// method because the momentary response from the product can make it difficult to establish the identity
        /// of the product that responded.  Care is also needed when receiving a response because the time delay 
        /// may mean some other user already has the required address.
        /// </remarks>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Interrogate Request</param>
        /// <param name="Response">Interrogate Response</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Interrogate(Protocol TheProtocol, 
            CommsAddress Address,
            ECMPInterrogateRequest Request,
            out ECMPInterrogateResponse Response)
        {
            // Response stays null whenever the transaction is not attempted or fails before a
            // reply.
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Interrogate(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous reset transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Reset request object</param>
        /// <param name="Response">Reset details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Reset(Protocol TheProtocol, CommsAddress Address, ECMPResetRequest Request, out ECMPResetResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Reset(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous test mode transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Test mode request object</param>
        /// <param name="Response">Test mode details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS TestMode(Protocol TheProtocol, CommsAddress Address, ECMPTestModeRequestBase Request, out ECMPTestModeResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.TestMode(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous tunnel frame transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Tunnel frame request object</param>
        /// <param name="Response">Tunnel frame details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS TunnelFrame(Protocol TheProtocol, CommsAddress Address, TunnelFrameRequest Request, out TunnelFrameResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.TunnelFrame(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous read transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Read request object</param>
        /// <param name="Response">Read details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Read(Protocol TheProtocol, CommsAddress Address, ECMPReadRequest Request, out ECMPReadResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Read(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous read with type transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Read with type request object</param>
        /// <param name="Response">Read with type details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS ReadWithType(Protocol TheProtocol, CommsAddress Address, ECMPReadWithTypeRequest Request, out ECMPReadWithTypeResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.ReadWithType(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous write transaction.
        /// </summary>
        /// <remarks>
        /// Tha Value of the Request must be set before calling this method
        /// </remarks>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Write request object</param>
        /// <param name="Response">Write details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS Write(Protocol TheProtocol, CommsAddress Address, ECMPWriteRequest Request, out ECMPWriteResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            // The value has to be set on the request before calling, as the summary notes; the
            // helper passes the request on unchanged.
            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.Write(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous object info transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">Object info request object</param>
        /// <param name="Response">Object info details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS ObjectInfo(Protocol TheProtocol, CommsAddress Address, ECMPObjectInfoRequest Request, out ECMPObjectInfoResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.ObjectInfo(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous GetNextObjects transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">GetNextObjects request object</param>
        /// <param name="Response">GetNextObjects details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS GetNextObjects(Protocol TheProtocol, CommsAddress Address,
            ECMPGetNextObjectsRequest Request, out ECMPGetNextObjectsResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.GetNextObjects(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous file delete transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file delete request object</param>
        /// <param name="Response">file delete request details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileDelete(Protocol TheProtocol, CommsAddress Address, FileDeleteMessageRequest Request, out FileDeleteMessageResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileDelete(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous file read bytes transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file read bytes request object</param>
        /// <param name="Response">file read bytes details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileReadBytes(Protocol TheProtocol, CommsAddress Address, FileReadBytesMessageRequest Request, out FileReadBytesMessageResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileReadBytes(Address, Request, out Response);
                }
            }

            return Result;
        }


        /// <summary>
        /// Perform a synchronous file read disk transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file read disk request object</param>
        /// <param name="Response">file read disk details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileReadDisk(Protocol TheProtocol, CommsAddress Address, FileReadDiskMessageRequest Request, out FileReadDiskMessageResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileReadDisk(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous file write bytes transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file write bytes request object</param>
        /// <param name="Response">file write bytes details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileWriteBytes(Protocol TheProtocol, CommsAddress Address, FileWriteBytesMessageRequest Request, out FileWriteBytesMessageResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileWriteBytes(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous file write disk transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file write disk request object</param>
        /// <param name="Response">file write disk details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileWriteDisk(Protocol TheProtocol, CommsAddress Address, FileWriteDiskMessageRequest Request, out FileWriteDiskMessageResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileWriteDisk(Address, Request, out Response);
                }
            }

            return Result;
        }

        /// <summary>
        /// Perform a synchronous file list transaction.
        /// </summary>
        /// <param name="TheProtocol">Target comms port</param>
        /// <param name="Address">Target address</param>
        /// <param name="Request">file list request object</param>
        /// <param name="Response">file list details about the target</param>
        /// <returns>Response status </returns>
        public static T_RESPONSE_STATUS FileList(Protocol TheProtocol, CommsAddress Address, FileListRequest Request, out FileListResponse Response)
        {
            Response = null;
            T_RESPONSE_STATUS Result = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;

            using (BlockingCommsUser TheUser = new BlockingCommsUser())
            {
                if (TheUser.Go(TheProtocol) == T_STATUS.OK)
                {
                    Result = TheUser.FileList(Address, Request, out Response);
                }
            }

            return Result;
        }

        #endregion
    }
}
