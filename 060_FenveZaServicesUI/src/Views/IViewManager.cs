#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Gathers views from providers and creates views and hosts.
    /// </summary>
    public interface IViewManager
    {
        IEnumerable<IViewInfo> AvailableViews { get; }

        /// <summary>
        /// Gathers view infos of the given type from the providers.
        /// </summary>
        void Initialise<TViewInfo>() where TViewInfo : IViewInfo;

        IViewInfo GetViewInfo(string viewId);

        /// <summary>
        /// Typed lookup; the class constraint lets it give null when the view is not of that type.
        /// </summary>
        TViewInfo GetViewInfo<TViewInfo>(string viewId) where TViewInfo : class, IViewInfo;

        IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo;
        /// <summary>
        /// Only the view infos that apply to the given object.
        /// </summary>
        IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo;

        /// <summary>
        /// Creating a view raises ViewCreated, not a return value, so callers listen for it.
        /// </summary>
        void CreateView(IViewInfo viewInfo, object associatedObject, IDictionary<string, object> arguments);

        IViewHost GetViewHost(IViewHostInfo hostInfo);
        void ReleaseView(IView view);

        /// <summary>
        /// AvailableViewAdded and AvailableViewRemoved follow providers adding or removing views.
        /// </summary>
        event EventHandler<ViewEventArgs> ViewCreated;
        event EventHandler<ViewInfoEventArgs> AvailableViewAdded;
        event EventHandler<ViewInfoEventArgs> AvailableViewRemoved;

        /// <summary>
        /// A new view info of the same kind as the one under the id, holding the given arguments; null when none is there.
        /// </summary>
        TViewInfo CreateViewInfo<TViewInfo>(string viewId, IDictionary<string, object> arguments) where TViewInfo : class, IViewInfo;
    }
}
