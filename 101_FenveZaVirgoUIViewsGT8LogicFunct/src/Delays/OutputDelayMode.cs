/*
 * Immutable description of an output delay mode, made of an id, a display caption and a signed
 * delay multiplier. The id is also its text form.
 */
namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Delays
{
    public class OutputDelayMode
    {
        private readonly string _caption;
        private readonly string _id;
        private readonly int _signedDelayMultiplier;

        public OutputDelayMode(string id, string caption, int signedDelayMultiplier)
        {
            _id = id;
            _caption = caption;
            _signedDelayMultiplier = signedDelayMultiplier;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        public int SignedDelayMultiplier
        {
            get
            {
                return _signedDelayMultiplier;
            }
        }

        /// <summary>
        /// True only when the multiplier is non-zero, so a mode built with 0 reports no visible
        /// delay, while -1 or 2 report one.
        /// </summary>
        public bool IsDelayVisible
        {
            get
            {
                return _signedDelayMultiplier != 0;
            }
        }

        /// <summary>
        /// Returns Id rather than Caption, so plain text rendering shows the identifier.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}
