namespace FenveZa.CommsServer
{
    using System;
    using FenveZa.Connection;

    /// <summary>
    /// Interface to define a communications user (i.e. a DLL that uses a communications channel to a drive/node).
    /// </summary>
    public interface IBlockingCommsUser : ICommsUser
    {
        /// <summary>
        /// Send a compound message to the drive.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Compound(CommsAddress Address, ECMPCompoundRequest Request, out ECMPCompoundResponse Response);

        /// <summary>
        /// Send an Identify message (used for identifying drives when they are flashing yellow).
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Identify(CommsAddress Address, ECMPIdentifyRequest Request, out ECMPIdentifyResponse Response);

        /// <summary>
        /// Send an Info message.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Info(CommsAddress Address, ECMPInfoRequest Request, out ECMPInfoResponse Response);

        /// <summary>
        /// Send an interrogate message.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Interrogate(CommsAddress Address, ECMPInterrogateRequest Request, out ECMPInterrogateResponse Response);

        /// <summary>
        /// Send a reset message
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Reset(CommsAddress Address, ECMPResetRequest Request, out ECMPResetResponse Response);

        /// <summary>
        /// Set up the recorder.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS RecorderSetup(CommsAddress Address, ECMPRecorderSetupRequest Request, out ECMPRecorderSetupResponse Response);

        /// <summary>
        /// Read data from the recorder.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS RecorderRead(CommsAddress Address, ECMPRecorderReadRequest Request, out ECMPRecorderReadResponse Response);

        /// <summary>
        /// Request the recorder capabilities.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS RecorderCapabilities(CommsAddress Address, ECMPRecorderCapabilitiesRequest Request, out ECMPRecorderCapabilitiesResponse Response);

        /// <summary>
        /// Control drive test mode.
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request includes either how long to delay before entering test mode or a heartbeat to recover a connection.</param>
        /// <param name="response">Response (if one is provided)</param>
        /// <returns></returns>
        T_RESPONSE_STATUS TestMode(CommsAddress address, ECMPTestModeRequestBase request, out ECMPTestModeResponse response);

        /// <summary>
        /// Tunnel an ECMP frame to a node and await response.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS TunnelFrame(CommsAddress Address, TunnelFrameRequest Request, out TunnelFrameResponse Response);

        /// <summary>
        /// Read one or more parameters from a drive.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Read(CommsAddress Address, ECMPReadRequest Request, out ECMPReadResponse Response);

        /// <summary>
        /// Read one or more parameters from a drive: including their data type details.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS ReadWithType(CommsAddress Address, ECMPReadWithTypeRequest Request, out ECMPReadWithTypeResponse Response);

        /// <summary>
        /// Write one or more parameters to a drive.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS Write(CommsAddress Address, ECMPWriteRequest Request, out ECMPWriteResponse Response);

        /// <summary>
        /// Retrieve object information.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS ObjectInfo(CommsAddress Address, ECMPObjectInfoRequest Request, out ECMPObjectInfoResponse Response);

        /// <summary>
        /// Access message to get listing of blocks/files from a ECMP RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS GetNextObjects(CommsAddress Address, ECMPGetNextObjectsRequest Request, out ECMPGetNextObjectsResponse Response);

        /// <summary>
        /// File deletion access message to delete a file from disk on an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileDelete(CommsAddress Address, FileDeleteMessageRequest Request, out FileDeleteMessageResponse Response);

        /// <summary>
        /// File reading bytes access message to read bytes from a file on an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileReadBytes(CommsAddress Address, FileReadBytesMessageRequest Request, out FileReadBytesMessageResponse Response);

        /// <summary>
        /// File reading disk access message to read a file on an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileReadDisk(CommsAddress Address, FileReadDiskMessageRequest Request, out FileReadDiskMessageResponse Response);

        /// <summary>
        /// <para>Queries the node's runtime core to determine whether the contents of the specified file are only valid to be
        /// transmitted from the RTC to the engine.</para>
        /// <para>Alternatively, this can be thought of as an alternative way to tell whether the file is any type of recipe.</para>
        /// </summary>
        /// <param name="address"></param>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileIsWriteOnly(CommsAddress address, FileIsWriteOnlyCheckMessageRequest request, out FileIsWriteOnlyCheckMessageResponse response);

        /// <summary>
        /// File writing bytes access message to write bytes to a file on an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileWriteBytes(CommsAddress Address, FileWriteBytesMessageRequest Request, out FileWriteBytesMessageResponse Response);

        /// <summary>
        /// File writing disk access message to write a file to an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileWriteDisk(CommsAddress Address, FileWriteDiskMessageRequest Request, out FileWriteDiskMessageResponse Response);

        /// <summary>
        /// File list access message to get a list of available files on an RTC.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Request"></param>
        /// <param name="Response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS FileList(CommsAddress Address, FileListRequest Request, out FileListResponse Response);

        /// <summary>
        /// Get information about a drive's default ECMP mapping.
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request (which may include ECMP version)</param>
        /// <param name="response">Response</param>
        /// <returns></returns>
        T_RESPONSE_STATUS GetSyncInfo(CommsAddress address, ECMPSyncInfoRequest request, out ECMPSyncInfoResponse response);

        /// <summary>
        /// ECMP cyclic communication
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request (how long to delay before entering cyclic exchange mode).</param>
        /// <param name="response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS CyclicLink(CommsAddress address, ECMPCyclicLinkRequestBase request, out ECMPCyclicLinkResponse response);

        /// <summary>
        /// ECMP improved cyclic communication
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request (how long to delay before entering cyclic exchange mode).</param>
        /// <param name="response"></param>
        /// <returns></returns>
        T_RESPONSE_STATUS CyclicLink2(CommsAddress address, ECMPCyclicLinkRequestBase request, out ECMPCyclicLinkResponse response);

        /// <summary>
        /// Get drive diagnostics.
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request (whether to flush the existing queue, and if so how many)</param>
        /// <param name="response">Response (hopefully containing a list of diagnostics)</param>
        /// <returns></returns>
        T_RESPONSE_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request, out ECMPDiagnosticResponse response);

        /// <summary>
        /// Get the status of the program on a node.
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request</param>
        /// <param name="response">Response</param>
        /// <returns></returns>
        T_RESPONSE_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request, out ECMPProgramStatusResponse response);

        /// <summary>
        /// Control the program on a node.
        /// </summary>
        /// <param name="address">Node's address</param>
        /// <param name="request">Request</param>
        /// <param name="response">Response</param>
        /// <returns></returns>
        T_RESPONSE_STATUS SetProgramControl(CommsAddress address, ECMPProgramControlRequest request, out ECMPProgramControlResponse response);
    }
}
