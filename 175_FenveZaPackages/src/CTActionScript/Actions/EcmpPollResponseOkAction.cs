/*
 * Reads one menu/parameter value from the device over and over until the read reports StatusOk or
 * a MaxPollDuration timer expires, reporting progress in between. The constructor reads the
 * duration and the Menu and Parameter attributes and builds the progress message; OnExecute polls
 * with a 100 ms pause after each read.
 */
using System;
using FenveZa.Connection;
using FenveZa.Packages.Exceptions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FenveZa.Packages.CTActionScript.Actions
{
    internal class EcmpPollResponseOkAction : ActionBase
    {
        internal int MaxPollDuration { get; }

        internal int Menu { get; }
        internal int Parameter { get; }

        internal EcmpPollResponseOkAction(string name, CancellationToken cancellationToken, int numberOfRetries,
            bool continueOnError, XElement actionElement)
            : base(name, cancellationToken, numberOfRetries, continueOnError)
        {
            MaxPollDuration = ParsingUtility.ParseIntAttribute(actionElement, "MaxPollDuration", "MaxPollDuration is required for ECMPPollResponseOk action.");

            XElement actionValueElement = ParsingUtility.GetElement(actionElement, "Action.Value");
            var parameterElement = ParsingUtility.GetElement(actionValueElement, "Parameter");

            Menu = ParsingUtility.ParseIntAttribute(parameterElement, "Menu", "Menu attribute is required for ECMPPollResponseOk action.");
            Parameter = ParsingUtility.ParseIntAttribute(parameterElement, "Parameter", "Parameter attribute is required for ECMPPollResponseOk action.");

            // Milliseconds are shown as seconds rounded to two places: 1234 becomes 1.23, so with
            // Menu 5 and Parameter 12 the message reads "Polling M05.P012 for a maximum of
            // 1.23s...".
            decimal maxPollDurationSeconds = decimal.Round(MaxPollDuration / 1000M, 2, MidpointRounding.AwayFromZero);

            InProgressMessage = $"Polling M{Menu:D2}.P{Parameter:D3} for a maximum of {maxPollDurationSeconds}s...";
        }
        protected override async Task<bool> OnExecute(IConnection connection)
        {
            bool success = false;
            // This source cancels its own token after MaxPollDuration ms, which ends the loop with
            // false if no read succeeded; the script's token is separate and is checked at the top
            // of each pass.
            var pollAttemptsDuration = new CancellationTokenSource(MaxPollDuration);
            var token = pollAttemptsDuration.Token;

            try
            {
                int progress = 0;
                int delayTime = 100;
                while (!token.IsCancellationRequested && !success)
                {
                    if (CancellationToken.IsCancellationRequested) { return false; }
                    success = connection.GetValue(Menu, Parameter).StatusOk;

                    await Task.Delay(delayTime);

                    // Progress counts only the delays, in integer steps: with MaxPollDuration 5000
                    // each pass adds 100*100/5000 = 2. The final 100 is reported only on success.
                    progress += delayTime * 100 / MaxPollDuration;
                    OnProgressUpdated(progress);
                }
                if (success)
                {
                    OnProgressUpdated(100);
                }
                return success;
            }
            finally
            {
                pollAttemptsDuration?.Dispose();
            }
        }
    }
}
