/*
 * Outcome of online validation, with five distinct values: Unknown, Cancelled, Prohibited, Allowed
 * and Resolvable.
 */
namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public enum OnlineValidationResult
    {
        Unknown,
        Cancelled,
        Prohibited,
        Allowed,
        Resolvable,
        // Names the drive online validator, manager and validation task (FenveZa.Virgo.Project.Drives) use.
        Uninitialized = Unknown,
        NotValidated = Unknown,
        FailedToConnect = Prohibited,
        Failed = Prohibited,
        AbortError = Prohibited,
        DataIncompatibleError = Prohibited,
        /// <summary>
        /// Aliases share their base value, so code cannot tell, for example, MissingParameters from
        /// DifferentResolvableDrive, or FailedToConnect from Failed.
        /// </summary>
        DifferentResolvableDrive = Resolvable,
        MissingParameters = Resolvable,
        ConnectedToIdenticalDrive = Allowed,
        Passed = Allowed
    }
}
