using System;
using FenveZa.Common.Utils.General;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters
{
    /// <summary>
    /// A factory to build all parameter types
    /// </summary>
    public class ParameterFactory : ParameterFactoryBase
    {
        #region Constructors ...

        /// <summary>
        /// Initializes a new instance of a <see cref="ParameterFactory"/> object
        /// </summary>
        /// <param name="mainViewModel">View model used to obtain parameters</param>
        public ParameterFactory(DriveViewModelBase mainViewModel)
            : base(mainViewModel, true)
        {
        }

        #endregion ...Constructors

        #region Methods ...

        /// <summary>
        /// Each parameter name is built as a TuningParameter over this view's data; the base
        /// factory's result is cast, so anything that is not an ICachedToolParameter comes back as
        /// null.
        /// </summary>
        public ICachedToolParameter CreateParameter(string parameterName)
        {
            Func<string, IToolParameter> parameterCreation = name => new TuningParameter(name, this.ViewData);
            return CreateParameter(parameterName, parameterCreation) as ICachedToolParameter;
        }

        #endregion ...Methods
    }
}
