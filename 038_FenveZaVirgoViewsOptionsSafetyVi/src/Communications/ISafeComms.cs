/*
 * Declares the operations and notifications of the safety-module comms object. Value requests
 * answer through ParameterValueReturn, file writes report through the progress and completion
 * events, and tunnel commands answer through CommandReturn.
 */
using System;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Communications
{
    /// <summary>
    /// The black-channel comms to a safety module: parameter reads, file writes and tunnel commands
    /// (the public surface of <see cref="SafeComms"/>).
    /// </summary>
    public interface ISafeComms : IDisposable
    {
        event ParameterValueRequest ParameterValueReturn;
        event EventHandler<TransferProgressEventArgs> FileTransferProgressChanged;
        event EventHandler<TransferCompleteEventArgs> FileTransferComplete;
        event EventHandler<TunnelFrameResponseArgs> CommandReturn;

        T_STATUS Status { get; }
        bool IsBusy { get; }

        /// <summary>
        /// Returns whether setup succeeded; the lid given here can later be replaced through
        /// SetLid.
        /// </summary>
        bool Initialise(ConnectionSettings connectionSettings, LidWrapper lid);
        void Release();
        void Clear();
        void RequestValue(int menuNumber, int parameterNumber, PValue value);
        /// <summary>
        /// Both WriteFile overloads return a bool and report progress by events; the black channel
        /// is on unless the caller passes false.
        /// </summary>
        bool WriteFile(byte[] bytes, string destinationFile, bool blackChannelActive = true);
        bool WriteFile(string sourceFile, string destinationFile, bool blackChannelActive = true);
        void CancelFileTransfer();
        bool SendCommand(TunnelFrameRequest request, bool blackChannelActive);
        void SetLid(LidWrapper lid);
    }
}
