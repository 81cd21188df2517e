using System.Diagnostics.Contracts;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Parameters
{
    /// <summary>
    /// Logic Function Live parameter
    /// </summary>
    public class LiveLogicFunctionParameter : LiveToolParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LiveLogicFunctionParameter"/> class.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="data">The parameter data.</param>
        public LiveLogicFunctionParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }
    }
}
