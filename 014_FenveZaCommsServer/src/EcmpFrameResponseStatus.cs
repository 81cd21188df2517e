namespace FenveZa.CommsServer
{
    /// <summary>
    /// Contains all the possible response statuses that can be delivered by the target processor, as per ECMP Spec: 3.4 ECMP Response Frame - RespType.
    /// </summary>
    internal enum EcmpFrameResponseStatus
    {
        /// <summary>
        /// Zero and positive values are non-failure states; ProcessingRequest and DelayingRequest
        /// mean the final response is still to come.
        /// </summary>
        Ok = 0,
        Success = Ok,
        OkChunksFollow = 1,
        ProcessingRequest = 2,
        DelayingRequest = 3,

        SlaveNotReady = -1,
        RequestTooLong = -2,
        ChunkingError = -3,
        InvalidRequest = -4,
        Timeout = -5,

        /// <summary>
        /// Values of -256 and below sit apart from the target's RespType codes, so they do not
        /// overlap with any RespType status.
        /// </summary>
        FrameHeaderInconsistent = -256,
        UnsupportedAddressingScheme = -257,
        InvalidHeaderOptions = -258,
        MessageTooShort = -259
    }
}
