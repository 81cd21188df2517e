using FenveZa.Parameters;
using System.Linq;

namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    /// <summary>
    /// One terminal (or a set of combined terminals such as "T41/T42") of a device with the parameters
    /// that control it, as built by TerminalDefinitionSource.
    /// </summary>
    public class TerminalDefinition
    {
        public TerminalDefinition(int index, IParameter pointer, IParameter destination, IParameter invert,
            IParameter source, IParameter mode, IParameter state, bool enabled)
            : this(new[] { index }, pointer, destination, invert, source, mode, state, enabled)
        {
        }

        public TerminalDefinition(int[] indices, IParameter pointer, IParameter destination, IParameter invert,
            IParameter source, IParameter mode, IParameter state, bool enabled)
        {
            Indices = indices;
            Pointer = pointer;
            Destination = destination;
            Invert = invert;
            Source = source;
            Mode = mode;
            State = state;
            Enabled = enabled;
        }

        /// <summary>
        /// The terminal number; for combined terminals the first one, which orders the definitions.
        /// </summary>
        public int Index => Indices.First();

        public int[] Indices { get; }
        public IParameter Pointer { get; }
        public IParameter Destination { get; }
        public IParameter Invert { get; }
        public IParameter Source { get; }
        public IParameter Mode { get; }
        public IParameter State { get; }
        public bool Enabled { get; }
    }
}
