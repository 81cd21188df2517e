namespace FenveZa.CommsServer
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Connection;

    /// <summary>
    /// Implemented by a comms user that hands requests to a port's <see cref="MessageQueue"/>; the
    /// queue calls back on its worker thread with the response and with file transfer progress.
    /// </summary>
    public interface InterfaceMessageQueueResponseNotification
    {
        void HandleMessageQueueResponse(MessageQueueRequest TheRequest, MessageQueueResponse TheResponse);

        void HandleFileTransferProgressUpdate(string targetFileName, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime);
    }

    /// <summary>
    /// A comms user that wants to see (and may cancel or reject) each message the queue sends and
    /// receives for it.
    /// </summary>
    public interface IMessageTransceiveNotification
    {
        bool NotifyOnTransmitAndReceive { get; }

        void OnMessageTransmit(MessageTransmissionEventArgs args);

        void OnMessageReceive(MessageReceivedEventArgs args);
    }

    /// <summary>
    /// A comms user whose requests return at once; the response comes back through
    /// <see cref="InterfaceMessageQueueResponseNotification"/>.
    /// </summary>
    public interface INonBlockingCommsUser : ICommsUser, InterfaceMessageQueueResponseNotification, IMessageTransceiveNotification
    {
        T_STATUS Read(CommsAddress address, ECMPReadRequest request);
    }

    /// <summary>Result of asking whether a slot's module can answer an identify request.</summary>
    public enum IdentifiableStatus
    {
        CanIdentify,
        NonIdentifiable,
        AwaitResponse,
    }

    /// <summary>A file request or response that names the file on the target.</summary>
    public interface ITargetFileAction
    {
        string TargetFileName { get; }
    }

    /// <summary>Arguments a custom protocol engine builds for its own network scan.</summary>
    public interface INetworkExplorerCustomArguments
    {
        Guid ProtocolIdentifier { get; }
    }

    /// <summary>Called by a custom protocol engine with the response frame to a transmit.</summary>
    public delegate void ResponseCallback(T_RESPONSE_STATUS Status, byte[] ResponseData);

    /// <summary>Receives the records and the stream status of a <see cref="Scope01Handler"/>.</summary>
    public interface IScope01Handler
    {
        void ScopeRecord(Scope01Handler handler, List<Scope01Record> scopeRecords, List<double> timeStampsMs);

        void StreamStatus(Scope01Handler handler, T_RESPONSE_STATUS status);
    }

    /// <summary>A node found on a network scan.</summary>
    public interface INode
    {
        CommsAddress Address { get; }

        CommsAddress InterfaceAddress { get; }

        bool DiscoveredViaDIP { get; }

        string DiscoveryTypeName { get; }

        uint DeviceTypeIdentifier { get; }

        uint DeviceIdentifier { get; }

        string VersionSummaryString { get; }
    }

    /// <summary>A node found on a network scan before its address is configured.</summary>
    public interface IUnconfiguredNode : INode
    {
    }

    /// <summary>An option module found in a drive's slot on a network scan.</summary>
    public interface IOptionNode : INode
    {
        Protocol Protocol { get; }

        int SlotID { get; set; }

        int OptionID { get; set; }
    }

    public enum InterrogateItemType
    {
        DeviceInformation = 0,
    }

    public enum ProgramControl
    {
        Stop = 0,
        Reset = 1,
        Compile_Run = 2,
    }

    public enum ProgramControlResponse
    {
        Error = -1,
    }

    public enum ProgramStatus
    {
    }

    public enum ResetStatus
    {
        Success = 0,
    }

    /// <summary>Control bits of a tunnelled frame (as the response's status byte carries them).</summary>
    [Flags]
    public enum TunnelledMessageControlBits
    {
        Empty = 0x00,
        StartOfFrame = 0x01,
        EndOfFrame = 0x02,
        CheckOutput = 0x04,
        Error = 0x80,
    }

    public enum SmlProcessingResult
    {
        Ok = 0,
        FailedUnrecognisedFormat,
        FailedUnsupportedVersion,
        FailedCrc,
        SectionCountMismatch,
        InvalidSectionResponse,
    }
}
