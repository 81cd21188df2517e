/*
 * Contract for objects that expose a single IRibbonTabCollection.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabCollectionProvider
    {
        IRibbonTabCollection RibbonTabCollection { get; }
    }
}
