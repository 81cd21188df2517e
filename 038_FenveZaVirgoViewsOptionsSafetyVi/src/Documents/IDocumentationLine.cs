using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    /// <summary>
    /// A row of the sign-off document: three cells, and the key the rows are sorted by.
    /// </summary>
    public interface IDocumentationLine
    {
        string DocumentationSortKey { get; }

        Tuple<string, string, string> DocumentationFields { get; }
    }
}
