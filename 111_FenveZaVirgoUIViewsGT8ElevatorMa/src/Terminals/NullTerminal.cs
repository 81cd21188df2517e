using FenveZa.Common.Utils.General;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals
{
    /// <summary>
    /// No terminal selection
    /// </summary>
    public class NullTerminal : ITerminal
    {

        private readonly string _caption;

        //---------------------------------------------------------------------
        internal NullTerminal()
        {
            // The caption is read once from localized resources, so a later change of SR.Culture
            // does not alter an existing instance.
            _caption = SR.TerminalNone;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Get the caption to display in the UI
        /// </summary>
        public string Caption
        {
            // Lets the UI show a "none" entry alongside real terminals through the same ITerminal
            // interface.
            get { return _caption; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Whether this is the currently selected terminal
        /// </summary>
        public bool IsSelected { get; set; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Unique identifier
        /// </summary>
        public override string ToString()
        {
            // Fixed text, so all NullTerminal instances report the same identifier.
            return "Null terminal";
        }
    }

}
