using FenveZa.Scope;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// The source the scope channels are recorded from.
    /// </summary>
    public abstract class ChannelDevice
    {
        /// <summary>
        /// Gets the address the scope engine reads the series from.
        /// </summary>
        public abstract SeriesAddress Address { get; }
    }
}
