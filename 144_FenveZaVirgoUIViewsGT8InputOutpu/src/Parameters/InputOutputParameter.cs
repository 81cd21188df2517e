using System.ComponentModel.Composition;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters
{
    /// <summary>
    ///     Input/Output parameter.
    /// </summary>
    public class InputOutputParameter : CachedToolParameter
    {

        #region Methods

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="InputOutputParameter" /> class.
        /// </summary>
        /// <param name="parameterName">
        ///     Name of the parameter.
        /// </param>
        /// <param name="data">
        ///     The data.
        /// </param>
        internal InputOutputParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }

        #endregion

        #endregion
    }
}
