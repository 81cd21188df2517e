/*
 * Contract for validating one setup page, given its descriptor.
 */
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.Shared.Services
{
    public interface IPageValidationService
    {
        void Validate(IPageDescriptor pageDescriptor);
    }
}
