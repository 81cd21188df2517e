using System.Linq;
using FenveZa.Parameters;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Interface for advanced transfer jobs that receive parameters/data from a device
    /// </summary>
    public interface IAdvancedUploadJob : IAdvancedTransferJob
    {
        /// <summary>
        /// Path of the file that receives the uploaded parameters.
        /// </summary>
        string TargetParameterFilename { get; set; }
    }
}
