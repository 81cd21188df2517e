/*
 * Contract for components whose layout is saved through one parameterless call.
 */
namespace FenveZa.ActivityShell.UI.Layout
{
    public interface ISaveableLayout
    {
        void SaveLayout();
    }
}
