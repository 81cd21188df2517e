using System.Linq;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines the available failure behaviour options 
    /// </summary>
    public enum FailureBehaviour
    {
        /// <summary>
        /// The default behaviour to use when transferring parameters to or from a drive
        /// </summary>
        Default = 0,

        /// <summary>
        /// Ignore any failures
        /// </summary>
        Ignore = 1,

        /// <summary>
        /// Fail immediately if there is a failure
        /// </summary>
        FailImmediately = 2,

        /// <summary>
        /// Fail if a number of consecutive failures occurs.
        /// </summary>
        FailOnConsecutive = 3,
    }
}
