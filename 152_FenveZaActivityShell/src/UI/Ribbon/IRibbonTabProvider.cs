/*
 * Contract for objects that expose a single ribbon tab through Tab.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonTabProvider
    {
        IRibbonTab Tab { get; }
    }
}
