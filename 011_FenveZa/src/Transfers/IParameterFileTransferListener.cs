namespace FenveZa.Transfers
{
    /// <summary>
    /// Classes that implement this interface are informed of the parameter file
    /// transfer jobs being started/finished so that they can treat them specially.
    /// 
    /// By default, jobs are treated as if the device is currently powered on.
    /// For parameter files and similar, the original power-on state can be used.
    /// </summary>
    public interface IParameterFileTransferListener
    {
        /// <summary>
        /// The job has started.
        /// </summary>
        void Starting(ITransferJob job, ParameterFileTransferEventArgs args);
        /// <summary>
        /// The job has just finished.
        /// </summary>
        void Finished(ITransferJob job, ParameterFileTransferEventArgs args);
    }
}
