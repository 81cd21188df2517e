/*
 * Ribbon row panel whose Add accepts any control object.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonRowPanel: IRibbonControl, IRibbonItem
    {
        void Add(object control);
    }
}
