/*
 * Factory contract that creates an error display view model.
 */
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public interface IErrorDisplayViewModelFactory
    {
        IErrorDisplayViewModel CreateErrorDisplayViewModel();
    }
}
