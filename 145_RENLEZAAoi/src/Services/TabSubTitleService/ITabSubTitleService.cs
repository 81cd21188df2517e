/*
 * Provides a change-notifying tab subtitle, which is set up by calling Initialize with a page
 * order.
 */
using RENLEZA.Aoi.Enums;
using System.ComponentModel;

namespace RENLEZA.Aoi.Services.TabSubTitleService
{
    public interface ITabSubTitleService : INotifyPropertyChanged
    {
        string SubTitle { get; }

        void Initialize(PageOrder pageOrder);
    }
}
