using FenveZa.Parameters.Values;
using System.Collections.Generic;

namespace FenveZa.Parameters
{

    /// <summary>
    /// A class which supports setting and getting multiple parameters as a block
    /// </summary>
    public interface IParameterBlockValues
    {

        ///<summary>
        ///Sets the value of the drive parameter
        ///</summary>
        ///<param name="parametersAndValues">A list of parameters and associated values</param>
        ///<returns>The status of each set operation</returns>
        /// <remarks>
        /// Note this interim version may conflict with GetValue when the value is to be SetValue
        /// and retrieved as a get loop.
        /// Sets and Gets need to be in separate loops and the PValue class extended to satisfy that.
        /// </remarks>
        ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues);

        /// <summary>
        /// Gets the values of a set of parameters
        /// </summary>
        /// <param name="parameters">A list of parameter objects to get the values of</param>
        /// <remarks>
        /// This action is as close to synchronous as the library gets.
        /// This should prefereably be implemented as  RequestValuesWait()
        /// </remarks>
        IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters);

        /// <summary>
        /// Requests a collection of parameter values.
        /// </summary>
        /// <param name="parameters">The collection of parameters for which the
        /// client wants values.</param>
        /// <returns>
        /// True if the values are already available.
        /// If the values are not already available in a cached state then
        /// requests them from the physical device and returns false. This will
        /// probably necessitate a subscription in the client library to update
        /// the client when the values they have requested eventually arrive.
        /// </returns>
        bool RequestValues(IEnumerable<IParameter> parameters);
        /// <summary>
        /// Raised when values asked for through RequestValues arrive, after RequestValues has
        /// returned false. Clients that need those values must subscribe before making the request.
        /// </summary>
        event RequestValuesEvent RequestValuesComplete;
    }
}
