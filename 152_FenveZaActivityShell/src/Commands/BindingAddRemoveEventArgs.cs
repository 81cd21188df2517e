/*
 * Event data that carries the CommandBinding being added or removed; the binding is set once in
 * the constructor and is read-only afterwards.
 */
using System;
using System.Windows.Input;

namespace FenveZa.ActivityShell.Commands
{
    public class BindingAddRemoveEventArgs : EventArgs
    {
        public CommandBinding Binding { get; private set; }

        public BindingAddRemoveEventArgs(CommandBinding binding)
        {
            Binding = binding;
        }
    }
}
