using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts
{
    /// <summary>
    /// A tool parameter whose edits are kept locally until Commit writes them to the drive.
    /// </summary>
    public interface ICachedToolParameter : IToolParameter
    {
        UiValidStatus ParameterValidState { get; }

        ValueStatus Commit();

        void UndoChanges();

        void RefreshCachedValue();
    }
}
