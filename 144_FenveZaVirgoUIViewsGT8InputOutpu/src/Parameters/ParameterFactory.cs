using System;
using System.Collections.ObjectModel;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters
{
    /// <summary>
    ///     Factory class for input/output tool parameters.
    /// </summary>
    internal class ParameterFactory : ParameterFactoryBase
    {
        #region Methods

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParameterFactory" /> class.
        /// </summary>
        /// <param name="mainViewModel">
        ///     The drive view model.
        /// </param>
        public ParameterFactory(DriveViewModelBase mainViewModel)
            : base(mainViewModel, true)
        {
        }

        #endregion

        #region Methods

        #region Methods

        /// <summary>
        ///     Create input/output parameter.
        /// </summary>
        /// <param name="parameterName">
        ///     Name of the parameter.
        /// </param>
        /// <returns>
        ///     The parameter.
        /// </returns>
        public ICachedToolParameter CreateParameter(string parameterName)
        {
            // The base class supplies the name. ViewData is read when the delegate runs, not when
            // the lambda is created.
            Func<string, IToolParameter> createFunction = name => new InputOutputParameter(name, ViewData);

            // The 'as' cast gives null rather than throwing if the base returns an object that
            // does not implement ICachedToolParameter.
            return CreateParameter(parameterName, createFunction) as ICachedToolParameter;
        }

        /// <summary>
        ///     Create a pointer parameter.
        /// </summary>
        /// <param name="parameterName">
        ///     Name of the parameter.
        /// </param>
        /// <param name="favoriteParameters">
        ///     The favorite parameters.
        /// </param>
        /// <returns>
        ///     The <see cref="PointerParameter" />.
        /// </returns>
        public PointerParameter CreatePointerParameter(
            string parameterName,
            ObservableCollection<IParameter> favoriteParameters)
        {
            // favoriteParameters may be null, because CreateFavorites returns null for a terminal
            // without favourites, and it is passed to the selection wrapper unchanged.
            Func<string, IToolParameter> createFunction =
                name => new PointerParameter(name, ViewData, favoriteParameters);

            // Returns null if the base hands back anything other than a PointerParameter.
            return CreateParameter(parameterName, createFunction) as PointerParameter;
        }

        #endregion

        #endregion

        #endregion
    }
}
