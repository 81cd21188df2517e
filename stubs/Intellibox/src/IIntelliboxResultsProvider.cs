// Stand-in for Intellibox's FeserWard.Controls.IIntelliboxResultsProvider: the search an Intellibox
// asks its results provider for.
using System.Collections;

namespace FeserWard.Controls
{
    public interface IIntelliboxResultsProvider
    {
        IEnumerable DoSearch(string searchTerm, int maxResults, object extraInfo);
    }
}
