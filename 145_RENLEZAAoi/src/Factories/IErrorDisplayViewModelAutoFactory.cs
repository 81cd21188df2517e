/*
 * Factory contract that produces IErrorDisplayViewModel instances for callers that need an error
 * display.
 */
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Factories
{
    public interface IErrorDisplayViewModelAutoFactory
    {
        IErrorDisplayViewModel CreateErrorDisplayViewModel();
    }
}
