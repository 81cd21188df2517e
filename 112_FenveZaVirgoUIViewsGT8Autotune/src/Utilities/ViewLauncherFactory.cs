/*
 * Builds view launchers that pair a workspace view with a drive, keeping only views that report
 * themselves applicable to that device. The project workspace is imported lazily and may be
 * absent, so both methods return null when no view manager can be reached. CreateLauncher handles
 * a single view id. CreateLaunchers filters all registered views by a set of ids and orders them
 * by activity category.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Workspace;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Utilities
{
    internal class ViewLauncherFactory
    {
        /// <summary>
        /// AllowDefault lets composition succeed without a workspace export, which leaves this
        /// field null.
        /// </summary>
        [Import(AllowDefault = true)]
        private Lazy<IProjectWorkspace> _projectWorkspace;

        public ViewLauncherFactory()
        {
            IoC.SatisfyImports(this);
        }

        public ViewInfoAndCommand CreateLauncher(IDevice drive, string viewId)
        {
            var view = _projectWorkspace?.Value?.ViewManager?.GetViewInfo(viewId);
            var deviceView = view as IDeviceViewInfo;
            if(deviceView != null && deviceView.IsViewApplicableForDevice(drive))
            {
                return new ViewInfoAndCommand(view, drive);
            }
            return null;
        }

        public IEnumerable <ViewInfoAndCommand> CreateLaunchers(IDevice drive, string[] viewIds)
        {
            var viewManager = _projectWorkspace?.Value?.ViewManager;
            if(viewManager == null)
            {
                return null;
            }

            var result = new List<ViewInfoAndCommand>();
            // Views that are not activity views sort as category index 0. OrderBy is stable, so
            // views with equal indexes keep the manager's order.
            var viewInfos = viewManager.GetViewInfos<IViewInfo>()
                .Where(t => viewIds.Contains(t.ViewId))
                .ToArray()
                .OrderBy(v => v is IActivityView ? ((IActivityView)v).CategoryIndex : 0).ToArray();
            foreach(var viewInfo in viewInfos)
            {
                var deviceView = viewInfo as IDeviceViewInfo;
                if(deviceView != null && deviceView.IsViewApplicableForDevice(drive))
                {
                    var launcher = new ViewInfoAndCommand(viewInfo, drive);
                    result.Add(launcher);
                }
            }
            return result;
        }
    }
}
