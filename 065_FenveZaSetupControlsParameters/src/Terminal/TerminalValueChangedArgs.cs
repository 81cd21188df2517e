using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    /// <summary>
    /// Arguments used when a terminal parameter value editor's value changes.
    /// </summary>
    public class TerminalValueChangedArgs
    {
        /// <summary>
        /// Carries the terminal's display index as text and the value the editor produced.
        /// </summary>
        public TerminalValueChangedArgs(string displayIndex, PValue newValue)
        {
            this.DisplayIndex = displayIndex;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the index of the terminal.
        /// </summary>
        public string DisplayIndex { get; }

        /// <summary>
        /// Get the new value of the terminal's parameter.
        /// </summary>
        public PValue NewValue { get; }
    }
}
