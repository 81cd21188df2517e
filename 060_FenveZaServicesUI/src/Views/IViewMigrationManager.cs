/*
 * Says whether a view id needs migrating, returning the replacement id through overrideViewId.
 */
using System.Collections.Generic;

namespace FenveZa.Services.UI.Views
{
    public interface IViewMigrationManager
    {
        bool ViewRequiresMigration(object associatedObject, string viewId, IDictionary<string, object> args, out string overrideViewId);
    }
}
