/*
 * Creates the elevator machine view's parameters by giving the shared base factory a function that
 * builds MachineParameter objects over the view's data, and returns them as cached tool
 * parameters.
 */
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;
using System;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters 
{
    /// <summary>
    /// Creates drive parameters
    /// </summary>
    public class ParameterFactory : ParameterFactoryBase
    {

        //---------------------------------------------------------------------
        /// <summary>
        /// Create factory for GT8 drive
        /// </summary>
        /// <param name="mainViewModel">Main view model</param>
        public ParameterFactory(DriveViewModelBase mainViewModel) : base(mainViewModel, true)
        {
        }

        //---------------------------------------------------------------------
        /// <see cref="ParameterFactoryBase.CreateParameter" />
        public new ICachedToolParameter CreateParameter(string parameterName)
        {
            // The base overload receives this function as its way to build each parameter, so
            // every parameter made here is a MachineParameter bound to this factory's ViewData.
            Func<string, IToolParameter> createFunction = (name) => new MachineParameter(name, ViewData);

            // The as cast gives null instead of throwing if the result is not an
            // ICachedToolParameter; since the method is declared new, a caller holding a
            // ParameterFactoryBase reference reaches the base method instead.
            return CreateParameter(parameterName, createFunction) as ICachedToolParameter;
            
        }

    } //end class
}
