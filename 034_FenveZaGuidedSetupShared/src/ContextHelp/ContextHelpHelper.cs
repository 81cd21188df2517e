using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ContextHelp
{
    /// <summary>
    /// Puts a tab's help prefix on each model, so the models' own help ids resolve under that tab.
    /// </summary>
    public static class ContextHelpHelper
    {
        public static void SetContextHelpPrefix(this IContextHelpModel model, string prefix)
        {
            SetContextHelpPrefix(new[] { model }, prefix);
        }

        public static void SetContextHelpPrefix(this IEnumerable<IContextHelpModel> models, string prefix)
        {
            foreach (var model in models)
            {
                model.ContextHelpPrefix = prefix;
            }
        }
    }
}
