/*
 * Creates error display view models, each of which shares the one error service given to the
 * factory.
 */
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public class ErrorDisplayViewModelFactory : IErrorDisplayViewModelFactory
    {
        private readonly IErrorService _errorService;

        public ErrorDisplayViewModelFactory(IErrorService errorService)
        {
            _errorService = errorService;
        }

        /// <inheritdoc />
        public IErrorDisplayViewModel CreateErrorDisplayViewModel()
        {
            // Each call returns a new view model, but every one of them uses the same error
            // service instance.
            return new ErrorDisplayViewModel(_errorService);
        }
    }
}
