/*
 * Describes one setup page: its identifier, position index and view model, plus an applicability
 * check.
 */
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Shared.PageDescriptor
{
    public interface IPageDescriptor
    {
        string Identifier { get; }

        int Index { get; }

        PageViewModelBase ViewModel { get; }

        bool IsPageApplicable();
    }
}
