/*
 * A view provider that can also list view infos of a type for one object.
 */
using System.Collections.Generic;

namespace FenveZa.Services.UI.Views
{
    public interface IViewProvider2 : IViewProvider
    {
        IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo;
    }
}
