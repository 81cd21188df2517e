/*
 * A view that reports whether it accepts navigation to a view info with optional arguments, and
 * can carry out that navigation.
 */
using System.Collections.Generic;

namespace FenveZa.Services.UI.Views
{
    public interface IViewReceiveNavigation
    {
        bool AcceptsNavigation(IViewInfo viewInfo, IDictionary<string, object> args = null);
        void Navigate(IViewInfo viewInfo, IDictionary<string, object> args = null);
    }
}
