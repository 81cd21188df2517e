/*
 * Opens a view through the view info's own launch command when it has one, and through the project
 * workspace otherwise.
 */
using System.Collections.Generic;
using FenveZa.Core;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Workspace;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    internal static class ViewLauncher
    {
        private static IProjectWorkspace _projectWorkspace;

        internal static bool LaunchView(IViewInfo viewInfo, object context, IDictionary<string, object> arguments = null)
        {
            var viewLaunchCommadProvider = viewInfo as IViewLaunchCommandProvider;
            // On this path the context is the only thing passed, and the arguments are dropped.
            if (viewLaunchCommadProvider != null && viewLaunchCommadProvider.LaunchCommand != null)
            {
                viewLaunchCommadProvider.LaunchCommand.Execute(context);
                return true;
            }

            // The workspace is fetched from the IoC container on first use and kept in a static
            // field. If it resolves to null, the lookup is retried on the next call and the method
            // returns false.
            if (_projectWorkspace == null)
            {
                _projectWorkspace = IoC.GetInstance<IProjectWorkspace>();
            }

            return _projectWorkspace?.OpenView(viewInfo, context, arguments) ?? false;
        }
    }
}
