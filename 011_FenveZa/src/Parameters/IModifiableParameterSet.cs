using FenveZa.Parameters.Values;
using System;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A parameter set that can be edited. The add and remove methods throw
    /// InvalidOperationException when the IParameterFile is tied to a device. Every add or remove
    /// raises ParameterAdded or ParameterRemoved, so subscribers can follow changes to the set.
    /// Clear declares no exception, so nothing here says whether it is blocked the same way.
    /// </summary>
    public interface IModifiableParameterSet
    {
        /// <summary>
        /// Adds a parameter to the parameter set
        /// </summary>
        /// <param name="menu">The menu of the parameter to add</param>
        /// <param name="parameter">The parameter number to add</param>
        /// <param name="value">The value to set the parameter to</param>
        /// <exception cref="InvalidOperationException">
        /// The IParameterFile is tied to a device.
        /// </exception>
        void AddParameter(int menu, int parameter, PValue value);

        /// <summary>
        /// Adds a parameter to the parameter set
        /// </summary>
        /// <param name="parameter">The parameter to add, the parameters value will be added</param>
        /// <exception cref="InvalidOperationException">
        /// The IParameterFile is tied to a device.
        /// </exception>
        void AddParameter(IParameter parameter);

        /// <summary>
        /// Adds a list of parameter to the parameter set
        /// </summary>
        /// <param name="parameters">List of parameters to add, the parameter values will be added</param>
        /// <exception cref="InvalidOperationException">
        /// The IParameterFile is tied to a device.
        /// </exception>
        void AddParameters(IEnumerable<IParameter> parameters);

        /// <summary>
        /// Removes a parameter from the parameter set
        /// </summary>
        /// <param name="menu">The menu of the parameter to remove</param>
        /// <param name="parameter">The parameter number to remove</param>
        /// <exception cref="InvalidOperationException">
        /// The IParameterFile is tied to a device.
        /// </exception>
        void RemoveParameter(int menu, int parameter);

        /// <summary>
        /// Removes a parameter from the parameter set
        /// </summary>
        /// <param name="parameter">The parameter to remove</param>
        /// <exception cref="InvalidOperationException">
        /// The IParameterFile is tied to a device.
        /// </exception>
        void RemoveParameter(IParameter parameter);

        /// <summary>
        /// Removes all parameters
        /// </summary>
        void Clear();

        /// <summary>
        /// Triggered when a parameter is added
        /// </summary>
        event EventHandler<ParameterAddedArgs> ParameterAdded;

        /// <summary>
        /// Triggered when a parameter is removed
        /// </summary>
        event EventHandler<ParameterRemovedArgs> ParameterRemoved;
    }
}
