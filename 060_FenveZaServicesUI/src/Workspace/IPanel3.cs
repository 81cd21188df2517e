/*
 * A panel that says whether it can move and whether it has a title.
 */
namespace FenveZa.Services.UI.Workspace
{
    public interface IPanel3 : IPanel2, IPanel
    {
        bool CanMove { get; }
        bool HasTitle { get; }
    }
}
