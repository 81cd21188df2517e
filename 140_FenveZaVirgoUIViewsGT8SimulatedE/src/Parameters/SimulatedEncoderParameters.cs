/*
 * Defines cached and live simulated-encoder parameter types that pass their name and parameter
 * data straight to their base classes and add nothing of their own.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters
{
    using FenveZa.Parameters;
    using DriveViewCommon.Parameters;

    public class CachedSimulatedEncoderParameter : CachedToolParameter
    {
        public CachedSimulatedEncoderParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }
    }

    public class LiveSimulatedEncoderParameter : LiveToolParameter
    {
        public LiveSimulatedEncoderParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }
    }
}
