/*
 * A named source of view infos. It lists them, all at once or by type, and creates a view for an
 * object with optional arguments. It also releases views and supplies hosts. Events report view
 * infos added or removed and views created.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IViewProvider
    {
        string ProviderName { get; }
        void Initialise<TViewInfo>() where TViewInfo : IViewInfo;
        IEnumerable<IViewInfo> Views { get; }

        IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo;
        void CreateView(IViewInfo info, object associatedObject, IDictionary<string, object> arguments = null);
        void ReleaseView(IView view);
        IViewHost GetViewHost(IViewHostInfo hostInfo);

        event EventHandler<ViewInfoEventArgs> ViewAdded;
        event EventHandler<ViewInfoEventArgs> ViewRemoved;
        event EventHandler<ViewEventArgs> ViewCreated;
    }
}
