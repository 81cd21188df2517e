using FenveZa.Connection;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FenveZa.Packages.CTActionScript.Actions
{
    /// <summary>
    /// This action delays the script for a fixed amount of ms.
    /// </summary>
    internal class DelayAction : ActionBase
    {
        /// <summary>
        /// The delay time in milliseconds, taken from the Value attribute.
        /// </summary>
        internal int DelayTime { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayAction"/> class.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the action.</param>
        /// <param name="numberOfRetries">The number of retries for the action.</param>
        /// <param name="continueOnError">A flag indicating whether the execution should continue after an error.</param>
        /// <param name="actionElement">The XML element representing the Delay Action configuration.</param>
        public DelayAction(string name, CancellationToken cancellationToken, int numberOfRetries,
            bool continueOnError, XElement actionElement)
            : base(name, cancellationToken, numberOfRetries, continueOnError)
        {
            DelayTime = ParsingUtility.ParseIntAttribute(actionElement, "Value", "No duration value found for delay action.");
            InProgressMessage = "Waiting for device...";
        }

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IConnection connection)
        {
            OnProgressUpdated(0);
            // The wait goes in 100 ms steps, so a value that is not a multiple of 100 is rounded
            // up. For example, 250 waits 300 ms. A value of 0 or less does not wait at all.
            for (int i = 0; i < DelayTime; i += 100)
            {
                // Cancellation is checked about every 100 ms and counts as a failure.
                if (CancellationToken.IsCancellationRequested) { return false; }
                await Task.Delay(100);
                // Progress uses i before the step is added, so the last report inside the loop is
                // below 100. For example, 1000 ms reports 0, 10 and so on up to 90.
                OnProgressUpdated((int)((double)i / DelayTime * 100));
            }
            OnProgressUpdated(100);
            return true;
        }
    }
}
