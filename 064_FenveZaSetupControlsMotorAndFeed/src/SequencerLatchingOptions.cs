using System.ComponentModel;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Enumeration of the different sequencer command latch modes supported on the drive
    /// </summary>
    public enum SequencerLatchingOptions
    {
        /// <summary>
        /// An input of the appropriate kind immediately requests a move sequence
        /// </summary>
        [Description("NonLatchedInputString")]
        NotLatched = 0,
        
        /// <summary>
        /// An input of the appropriate kind latches a request for a move sequence.  The
        /// request will be performed when the sequenecer is in an appropriate state or if
        /// it becomes so inside of a specified time interval.
        /// </summary>
        [Description("LatchedInputString")]
        Latched = 1
    }
}
