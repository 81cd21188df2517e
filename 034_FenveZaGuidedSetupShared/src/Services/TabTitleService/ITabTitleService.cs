/*
 * Title and subtitle text with change notification, and an Initialize call that takes a page
 * descriptor.
 */
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.Shared.Services.TabTitleService
{
    public interface ITabTitleService : INotifyPropertyChanged
    {
        string Title { get; }

        string SubTitle { get; }

        void Initialize(IPageDescriptor pageDescriptor);
    }
}
