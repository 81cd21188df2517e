/*
 * Loads a documentation path in Try style, returning an error message; FullPath exposes the
 * result.
 */
namespace FenveZa.GuidedSetup.Shared.Services.DocumenationService
{
    public interface IDocumentationService
    {
        bool TryLoadPath(out string errorMessage);

        string FullPath { get; }
    }
}
