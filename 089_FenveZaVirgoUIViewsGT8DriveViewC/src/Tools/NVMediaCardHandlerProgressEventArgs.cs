namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools
{
    using System;

    /// <summary>
    ///     Progress of an operation on NV memory.
    /// </summary>
    public class NVMediaCardHandlerProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The progress, in percent.
        /// </summary>
        public readonly int Progress;

        public NVMediaCardHandlerProgressEventArgs(int progress)
        {
            this.Progress = progress;
        }
    }
}
