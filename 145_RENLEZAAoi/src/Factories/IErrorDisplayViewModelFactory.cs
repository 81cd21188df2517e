/*
 * Declares a factory that creates an error display view model, taking no arguments.
 */
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Factories
{
    public interface IErrorDisplayViewModelFactory
    {
        IErrorDisplayViewModel CreateErrorDisplayViewModel();
    }
}
