/*
 * Tool parameter that keeps a cached value, exposing its UI validity, committing it with a status,
 * undoing changes, and refreshing the cache.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Contracts
{
    using FenveZa.Parameters.Values;

    public interface ICachedToolParameter : IToolParameter
    {
        FenveZa.Parameters.UiValidStatus ParameterValidState { get; }

        ValueStatus Commit();

        void UndoChanges();

        void RefreshCachedValue();
    }
}
