/*
 * Tries to load a path, reports an error message through an out parameter, and exposes the full
 * path.
 */
namespace RENLEZA.Aoi.Services.DocumentationService
{
    public interface IDocumentationService
    {
        bool TryLoadPath(out string errorMessage);
        string FullPath { get; }
    }
}
