/*
 * Predefined logic gate made of an id and caption plus three flags saying whether each of two
 * source inputs and the output is inverted. All values are set once in the constructor and are
 * read-only afterward.
 */
using System.Diagnostics.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Gates
{
    public class DefinedLogicGate : LogicGate
    {
        private readonly bool _isSource1Inverted;
        private readonly bool _isSource2Inverted;
        private readonly bool _isOutputInverted;

        /// <summary>
        /// Flags are stored as given and no combination is rejected, so all eight inversion
        /// patterns can be built.
        /// </summary>
        public DefinedLogicGate(string id, string caption, bool isSource1Inverted, bool isSource2Inverted, bool isOutputInverted)
            : base(id, caption)
        {
            _isSource1Inverted = isSource1Inverted;
            _isSource2Inverted = isSource2Inverted;
            _isOutputInverted = isOutputInverted;
        }

        public bool IsSource1Inverted
        {
            get
            {
                return _isSource1Inverted;
            }
        }

        public bool IsSource2Inverted
        {
            get
            {
                return _isSource2Inverted;
            }
        }

        public bool IsOutputInverted
        {
            get
            {
                return _isOutputInverted;
            }
        }
    }
}
