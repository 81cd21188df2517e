/*
 * Turns a parameter's value into an On or Off LED state. The state comes either from the whole
 * value read as a boolean or from one bit of its integer value. OnOffLedStateCalculator stores the
 * parameter and the bit, and passes each state query to DualState.
 */
using FenveZa.Parameters;

namespace FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators
{
    internal class LedStateCalculatorFunctions
    {
        #region public methods
        /// <summary>
        /// Duals the state.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="bit">The bit.</param>
        /// <param name="on">The on.</param>
        /// <param name="off">The off.</param>
        /// <returns></returns>
        internal LedState DualState(IParameter parameter, int bit = -1, LedState on = LedState.On,
    LedState off = LedState.Off)
        {
            bool bState;

            // A negative bit, including the default -1, means the whole value is read as a
            // boolean.
            if (bit >= 0)
            {
               // Shifts the chosen bit down to position 0 and masks it. For example, AsInt 6
               // (binary 110) with bit 1 gives 3 & 1 = 1, so the LED is on; with bit 0 it gives 0,
               // so the LED is off.
               bState = ((parameter.Value.AsInt >> bit) &1) == 1;            
            }
            else
            {
                bState = parameter.Value.AsBool;
            }

            if (!bState)
            {
                return off;
            }

            return on;
        }

        #endregion
    }
    internal class OnOffLedStateCalculator : LedStateCalculator
    {
        #region Protected variables
        private readonly IParameter _parameter;
        private readonly int _bit;
        private readonly LedStateCalculatorFunctions _calculatorFunctions;
        #endregion
        #region Constructor
        /// <summary>
        /// A bit of -1 selects the boolean path in DualState.
        /// </summary>
        public OnOffLedStateCalculator(IParameter parameter, int bit = -1) : base(parameter)
        {
            _parameter = parameter;
            _bit = bit;
            _calculatorFunctions = new LedStateCalculatorFunctions();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the state internal
        /// </summary>
        /// <returns></returns>
        protected override LedState GetStateInternal()
        {          
            return _calculatorFunctions.DualState(_parameter, _bit, LedState.On, LedState.Off);
        }
        #endregion
    }
}
