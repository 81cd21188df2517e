/*
 * Describes one status change of one script action for IProgress consumers.
 */
namespace FenveZa.Packages.Progress
{
    public class ActionProgressReport
    {
        public string ActionName { get; set; }
        public ActionStatus Status { get; set; }
        public object AdditionalData { get; set; }
        public int ActionIncrement { get; set; }
        public int AttemptNumber { get; set; }

        public ActionProgressReport(string actionName, ActionStatus status, int attemptNumber, object additionalData = null)
        {
            ActionName = actionName;
            Status = status;
            AdditionalData = additionalData;
            AttemptNumber = attemptNumber;

            // Only a finished step sets ActionIncrement to 1; every other status leaves it at 0.
            // Summing increments across reports therefore counts finished actions.
            if (Status == ActionStatus.Complete || Status == ActionStatus.ContinuingOnError)
            {
                ActionIncrement = 1;
            }
        }
    }
}
