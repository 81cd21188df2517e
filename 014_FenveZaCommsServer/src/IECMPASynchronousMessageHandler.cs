namespace FenveZa.CommsServer
{
    using System;

    /// <summary>
    /// Interface that extends the capabilities of the INonBlockingCommsUser interface to add support for
    /// asynchronous, non-blocking operations.
    /// </summary>
    public interface IECMPASynchronousMessageHandler : INonBlockingCommsUser
    {
        /// <summary>
        /// Event triggered when a response is received.
        /// </summary>
        event ASynchronousCommsUser.ResponseHandler Response;

        /// <summary>
        /// Event triggered when File Transfer has incremented the handler's progress.
        /// Either by sending a file to the target or receiving a file from the target.
        /// </summary>
        event EventHandler<FileTransferProgressChangedEventArgs> FileTransferProgressChanged;
    }
}
