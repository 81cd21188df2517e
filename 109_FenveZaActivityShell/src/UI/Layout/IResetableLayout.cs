/*
 * Contract for components whose layout is reset through one parameterless call.
 */
namespace FenveZa.ActivityShell.UI.Layout
{
    public interface IResetableLayout
    {
        void ResetLayout();
    }
}
