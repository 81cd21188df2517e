/*
 * Marks a view info as an activity view; it redeclares IViewInfo's Category and CategoryIndex.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IActivityView: IViewInfo, INotifyPropertyChanged
    {
        string Category { get; }
        int CategoryIndex { get; }
    }
}
