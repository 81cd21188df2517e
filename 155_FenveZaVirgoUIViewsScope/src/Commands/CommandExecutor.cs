/*
 * A base class for one-shot command actions. It stores the display text, title and command
 * context, and resolves the device manager from the IoC container at construction. Subclasses
 * implement Execute and report failure through RaiseExecutionFailed.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Services.Devices;

namespace FenveZa.Virgo.UI.Views.Scope.Commands
{
    delegate void ExecutionFailed(string failureText);

    abstract class CommandExecutor
    {
        protected CommandExecutor(string displayText, CommandContext context)
        {
            DisplayText = displayText;
            Context = context;
            // With this constructor the title defaults to the display text.
            Title = displayText;
            DeviceManager = IoC.GetInstance<IDeviceManager>();
        }

        protected CommandExecutor(string displayText, string title, CommandContext context)
        {
            DisplayText = displayText;
            Context = context;
            Title = title;
            DeviceManager = IoC.GetInstance<IDeviceManager>();
        }

        public CommandContext Context { get; private set; }

        public string Title { get; private set; }

        public string DisplayText { get; private set; }

        public event ExecutionFailed ExecutionFailed;

        public bool HasExecutionFailed { get; private set; }

        public string WarningText { get; set; }

        protected IDeviceManager DeviceManager { get; private set; }

        internal abstract void Execute();

        protected void RaiseExecutionFailed(string failureText)
        {
            // The flag is set before handlers run, so a handler that reads HasExecutionFailed
            // already sees true. Nothing here resets it.
            HasExecutionFailed = true;
            if (ExecutionFailed != null)
            {
                ExecutionFailed(failureText);
            }
        }
    }
}
