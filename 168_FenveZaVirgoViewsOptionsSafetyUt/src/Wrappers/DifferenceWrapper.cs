/*
 * Wraps a Difference struct taken as is, decoded from bytes by the base class, or left default.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    public class DifferenceWrapper: StructWrapper<Difference>
    {
        internal DifferenceWrapper()
        {
        }

        internal DifferenceWrapper(Difference difference)
        {
            this.Content = difference;
        }

        public DifferenceWrapper(byte[] bytes) : base(bytes)
        {
        }

        /// <summary>
        /// Returns a copy of the struct, so changing that copy does not reach the wrapper.
        /// </summary>
        public Difference Difference
        {
            get
            {
                return this.Content;
            }
        }
    }
}
