/*
 * Supplies yes-no choice items, and number items for a start and end, as long-keyed caption pairs.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Helpers;

namespace RENLEZA.Aoi.Repositories
{
    public interface IContentRepository
    {
        IEnumerable<NullableKeyValuePair<long, string>> YesNoQuestionsKeyValuePairs { get; }
        IEnumerable<NullableKeyValuePair<long, string>> NumberKeyValuePairs(int start, int end);
    }
}
