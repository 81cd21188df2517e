/*
 * Declares a provider that says which tools it serves and returns their content.
 */
namespace FenveZa.Setup.Tools {

    public interface IToolContentProvider {
        bool ProvidesContentFor(IToolInfo toolInfo);
        object GetContent(IToolInfo toolInfo);
    }
}
