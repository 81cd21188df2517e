/*
 * Presents a cached tool parameter as a selectable digital input. Value, caption and tooltip are
 * read from the parameter on every access, so they always follow its current state.
 */
using System.ComponentModel.Composition;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs
{
    public class DigitalInput : IDigitalInput
    {
        #region Fields
        private readonly CachedToolParameter _parameter;
        #endregion

        /// <summary>
        /// There is no Equals override, so grouping or Contains matches two instances only when
        /// they are the same object, even if they wrap one parameter.
        /// </summary>
        public DigitalInput(CachedToolParameter parameter)
        {
            _parameter = parameter;
        }

        #region Properties
        public CachedToolParameter Parameter
        {
            get { return _parameter; }
        }

        /// <summary>
        /// The current value of the underlying parameter.
        /// </summary>
        public PValue Value
        {
            get { return Parameter.Value; }
        }

        #endregion
        #region IDigitalInput Members
        public string Caption
        {
            get { return Parameter.Caption; }
        }

        public string ToolTip
        {
            get { return Parameter.ToolTip; }
        }
        #endregion
    }
}
