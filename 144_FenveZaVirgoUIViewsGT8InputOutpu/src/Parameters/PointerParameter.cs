using System.Collections.ObjectModel;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters
{
    /// <summary>
    ///     Pointer parameter class.
    /// </summary>
    public class PointerParameter : CachedToolParameter, IPointerParameter
    {
        #region Fields

        /// <summary>
        ///     The selection wrapper.
        /// </summary>
        private readonly ParameterSelectionWrapper _selectionWrapper;

        #endregion

        #region Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerParameter" /> class.
        /// </summary>
        /// <param name="parameterName">
        ///     Name of the parameter.
        /// </param>
        /// <param name="data">
        ///     The data.
        /// </param>
        /// <param name="favoriteParameters">
        ///     The favorite parameters.
        /// </param>
        public PointerParameter(
            string parameterName,
            IDevice data,
            ObservableCollection<IParameter> favoriteParameters)
            : base(parameterName, data)
        {
            // One wrapper per parameter, created here and never replaced, so SelectionWrapper
            // always returns the same instance.
            _selectionWrapper = new ParameterSelectionWrapper();
            // This runs after the base constructor, so the base part of this object is already set
            // up when the wrapper receives it. favoriteParameters may be null when the terminal
            // has no favourites.
            _selectionWrapper.Initialise(data, this, favoriteParameters);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the selection wrapper.
        /// </summary>
        public ParameterSelectionWrapper SelectionWrapper
        {
            get { return _selectionWrapper; }
        }

        #endregion

        #endregion
    }
}
