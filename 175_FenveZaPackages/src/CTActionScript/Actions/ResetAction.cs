using FenveZa.Connection;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FenveZa.Packages.CTActionScript.Actions
{
    /// <summary>
    /// The reset action resets a device to perform an internal reset or after power up.
    /// </summary>
    internal class ResetAction : ActionBase
    {
        /// <summary>
        /// The raw value from the Value attribute. It is cast to the ResetType enum without any
        /// range check.
        /// </summary>
        internal int ResetType { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResetAction"/> class.
        /// </summary>
        /// <param name="name">An action name value.</param>
        /// <param name="cancellationToken">Used to cancel action in progress.</param>
        /// <param name="numberOfRetries">Number of times to retry this action.</param>
        /// <param name="continueOnError">Whether to progress with the next action if this one fails.</param>
        /// <param name="actionElement">Xml element for the given action.</param>
        public ResetAction(string name, CancellationToken cancellationToken, int numberOfRetries,
            bool continueOnError, XElement actionElement)
            : base(name, cancellationToken, numberOfRetries, continueOnError)
        {
            ResetType = ParsingUtility.ParseIntAttribute(actionElement, "Value", "No reset type value found in ResetAction.");
            InProgressMessage = "Resetting device...";
        }
        protected override async Task<bool> OnExecute(IConnection connection)
        {
            ResetType resetType;
            resetType = (ResetType)ResetType;
            // The reset runs synchronously, and its result is returned only after the fixed wait
            // below.
            bool success = connection.Operations.Reset(resetType);
            // A fixed one-second wait in 100 ms steps, which gives progress from 0 to 90 and can
            // be cancelled.
            int fakeWorkingTime = 1000;
            for (int i = 0; i < fakeWorkingTime; i += 100)
            {
                if (CancellationToken.IsCancellationRequested) { return false; }
                await Task.Delay(100);
                OnProgressUpdated((int)((double)i / fakeWorkingTime * 100));
            }

            if(success)
            {
                OnProgressUpdated(100);
            }

            return success;
        }
    }
}
