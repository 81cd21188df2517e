/*
 * Pairs the parameter a command was first given with a separate parameter used for checking it.
 */
namespace FenveZa.Virgo.ProjectActivity.Commands
{
    public interface ICheckOnlyCommandParameters
    {
        #region Properties

        object OriginalCommandParameter { get; }

        object CheckParameter { get; }

        #endregion
    }
}
