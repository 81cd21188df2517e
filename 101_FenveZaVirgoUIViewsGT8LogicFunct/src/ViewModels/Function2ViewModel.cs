namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewModels
{
    using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Strings;

    /// <summary>
    /// Function 2 view model
    /// </summary>
    public class Function2ViewModel : FunctionViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the function title
        /// </summary>
        public override string FunctionTitle
        {
            get
            {
                return SR.Function2Label;
            }
        }

        /// <summary>
        /// Gets the name of the output parameter
        /// </summary>
        internal override string OutputParameterName
        {
            get
            {
                // These names pick the drive parameters for function two. They must not match any
                // name used by Function1ViewModel, or both rows would edit the same drive
                // parameters.
                return "L2Output";
            }
        }

        /// <summary>
        /// Gets the name of the source 1 parameter
        /// </summary>
        internal override string Source1ParameterName
        {
            get
            {
                // Changes to the two sources and the destination flag a reset after commit.
                // Changes to the inverters and the delay do not.
                return "L2Source1";
            }
        }

        /// <summary>
        /// Gets the name of the source 1 invert parameter
        /// </summary>
        internal override string Source1InvertParameterName
        {
            get
            {
                return "L2Source1Invert";
            }
        }

        /// <summary>
        /// Gets the name of the source 2 parameter
        /// </summary>
        internal override string Source2ParameterName
        {
            get
            {
                return "L2Source2";
            }
        }

        /// <summary>
        /// Gets the name of the source 2 invert parameter
        /// </summary>
        internal override string Source2InvertParameterName
        {
            get
            {
                return "L2Source2Invert";
            }
        }

        /// <summary>
        /// Gets the name of the output invert parameter
        /// </summary>
        internal override string OutputInvertParameterName
        {
            get
            {
                // This flag and the two source invert flags decide which defined gate is shown, or
                // whether the custom gate is shown.
                return "L2OutputInvert";
            }
        }

        /// <summary>
        /// Gets the name of the delay parameter
        /// </summary>
        internal override string DelayParameterName
        {
            get
            {
                // This parameter holds a signed delay. Its sign selects the delay mode and its
                // magnitude is the delay time.
                return "L2Delay";
            }
        }

        /// <summary>
        /// Gets the name of the destination parameter
        /// </summary>
        internal override string DestinationParameterName
        {
            get
            {
                return "L2Destination";
            }
        }

        #endregion
    }
}
