using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.ActivityShell.Commands
{
	/// <summary>
	/// Context for the command, used when calling the 'send to file' methods within UICommand handlers.
	/// </summary>
	public class SendToFileCommandContext : CommandContext
    {
        public IDevice Device { get; }

        public IEnumerable<IParameter> Parameters { get; }

        /// <summary>
        /// Uses the base default constructor, so Context and Parameter stay null. The selection is
        /// exposed through Parameters instead.
        /// </summary>
        public SendToFileCommandContext(IDevice device, IEnumerable<IParameter> selectedParameters, object sender)
        {
            Parameters = selectedParameters;
            Sender = sender;
            Device = device;
        }
    }
}
