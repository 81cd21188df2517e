/*
 * Exposes a read-only error message string for documentation feedback.
 */
namespace FenveZa.GuidedSetup.Shared.Coordinators.Shared
{
    public interface IDocumentationFeedback
    {
        string ErrorMessage { get; }
    }
}
