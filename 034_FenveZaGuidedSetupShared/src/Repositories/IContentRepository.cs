/*
 * Supplies nullable long/string pairs for yes/no answers and for numbers from a given start to a
 * given end.
 */
using System.Collections.Generic;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IContentRepository
    {
        IEnumerable<NullableKeyValuePair<long, string>> YesNoQuestionsKeyValuePairs { get; }

        IEnumerable<NullableKeyValuePair<long, string>> NumberKeyValuePairs(int start, int end);
    }
}
