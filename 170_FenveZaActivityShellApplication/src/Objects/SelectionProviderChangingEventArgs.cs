using System.ComponentModel;

namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Event args published that include information about selection provider changes.
    /// </summary>
    public class SelectionProviderChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// A handler that sets Cancel keeps the old provider in place. Neither provider is checked
        /// for null. The setters are internal, so outside this assembly both are fixed at
        /// construction.
        /// </summary>
        public SelectionProviderChangingEventArgs(ISelectionProvider oldProvider, ISelectionProvider newProvider)
        {
            OldProvider = oldProvider;
            NewProvider = newProvider;
        }

        /// <summary>
        /// Gets or internally sets the previous selection provider.
        /// </summary>
        public ISelectionProvider OldProvider { get; internal set; }

        /// <summary>
        /// Gets or internally sets the new selection provider.
        /// </summary>
        public ISelectionProvider NewProvider { get; internal set; }
    }
}
