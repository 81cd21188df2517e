/*
 * Extension methods that set one context help prefix on a single model or on every model in a
 * sequence; the single form wraps its model in an array.
 */
using System.Collections.Generic;

namespace RENLEZA.Aoi.ContextHelp
{
    public static class ContextHelpHelper
    {
        public static void SetContextHelpPrefix(this IContextHelpModel model, string value)
        {
            SetContextHelpPrefix(new[] {model}, value);
        }
        public static void SetContextHelpPrefix(this IEnumerable<IContextHelpModel> models, string value)
        {
            foreach (var model in models)
                model.ContextHelpPrefix = value;
        }
    }
}
