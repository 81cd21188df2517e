/*
 * Carries the sender, the parameter and an optional context string for one availability check or
 * one execution of a command. Dispose only sets a flag, so repeat calls do nothing here;
 * subclasses override Dispose(bool) to release their own resources.
 */
using System;

namespace FenveZa.ActivityShell.Commands
{
    public class CommandContext : IDisposable
    {
        private bool _disposed;

        public CommandContext()
        {
        }

        public CommandContext(object sender, object parameter)
        {
            Sender = sender;
            Parameter = parameter;
        }

        public CommandContext(string context, object sender, object parameter)
            : this(sender, parameter)
        {
            Context = context;
        }

        public string Context { get; set; }

        public object Sender { get; set; }

        public object Parameter { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
    }
}
