/*
 * Maps tool GUIDs to replacement view IDs and resolves a tool to a view info. It returns the
 * replacement view from the shared view manager when one is mapped and found, and otherwise a
 * DriveSetupViewInfo that wraps the tool. Callers share the single Instance.
 */
using FenveZa.Core;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Tools;
using System;
using System.Collections.Generic;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    internal class ViewReplacementFactory : Dictionary<Guid, string>
    {
        internal ViewReplacementFactory()
        {
            // Keys are tool GUIDs and values are view IDs passed to ViewManager.GetViewInfo, given
            // either as GUID text or as dotted names. Add throws on a duplicate key.
            Add(new Guid("{0075BC8B-5CAF-4D24-9F56-62F75219B83E}"), "078041BA-622D-485E-8FC4-56CD233E4D1E");
            Add(new Guid("{EC3D4797-EF2C-41FD-99EF-BBF62436DC12}"), "C4FA7955-F581-49F9-BC3E-F6FAA405E2B2");
            Add(new Guid("{474ABAB8-1034-4579-AB39-D166DA3720E8}"), "Virgo.UI.Views.GT8.Scope");

            Add(new Guid("{A74C9604-0FA5-4AF9-B49D-61A4F140395C}"), "Virgo.Views.Options.SafetyViews.SafetySetup");
            Add(new Guid("{C00448A8-4927-40FC-99D4-1CF02F2EEF36}"), "Virgo.Views.Options.SafetyViews.Diagnostics");
            Add(new Guid("{1971F240-931E-46F5-8046-534E8BAB2AB6}"), "Virgo.Views.Options.SafetyViews.DocumentExplorer");
            Add(new Guid("{BB000314-1666-46C5-8934-B9CE9FD5231F}"), "Virgo.Views.Options.SafetyViews.SafetyVersionTool");

            Add(new Guid("{3A80B538-D100-47AE-939B-29FDDD239E5F}"), "Virgo.UI.Views.GT8.DriveHelpView");

            Add(new Guid("{5FD3288B-3656-4748-BB40-DBD650F021F1}"), "Connect.Views.SDCardManager");

            Add(new Guid("{EBADC6F0-B9C5-4D0C-ADB7-FCAC780DEDAC}"), "Virgo.Views.Common.ProjectDriveDashboard");
        }

        /// <summary>
        /// Returns false with viewInfo null when toolInfo is null, its Guid is not mapped, or the
        /// view manager returns no view for the mapped ID.
        /// </summary>
        internal bool IsReplacementViewAvailable(IToolInfo toolInfo, out IViewInfo viewInfo)
        {
            viewInfo = null;
            if (toolInfo is not null && TryGetValue(toolInfo.Guid, out var viewId))
            {
                viewInfo = ViewManager.GetViewInfo(viewId);
            }

            return viewInfo is not null;
        }

        /// <summary>
        /// Falls back to a new DriveSetupViewInfo, so callers always receive a view info.
        /// </summary>
        internal IViewInfo GetViewInfo(IToolInfo toolInfo)
        {
            if (IsReplacementViewAvailable(toolInfo, out var viewInfo))
            {
                return viewInfo;
            }

            return new DriveSetupViewInfo(toolInfo);
        }

        /// <summary>
        /// Static properties initialize in textual order, so ViewManager exists before Instance is
        /// built. The constructor does not use it, but IsReplacementViewAvailable does.
        /// </summary>
        internal static Services.UI.Views.IViewManager ViewManager { get; } = IoC.GetInstance<Services.UI.Views.IViewManager>("Virgo.Activity.Project.ViewManager");
        internal static ViewReplacementFactory Instance { get; } = new ViewReplacementFactory();
    }
}
