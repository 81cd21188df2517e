using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Repositories
{
    /// <summary>
    /// The choices the pages' multiple-choice questions offer.
    /// </summary>
    public class ContentRepository : IContentRepository
    {
        /// <summary>
        /// Yes is 1 and No is 0, so a question's selected value reads as a flag.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> YesNoQuestionsKeyValuePairs => new[]
        {
            new NullableKeyValuePair<long, string>(1, Resources.Yes),
            new NullableKeyValuePair<long, string>(0, Resources.No)
        };

        /// <summary>
        /// Both ends are included; each number is its own caption.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> NumberKeyValuePairs(int start, int end) =>
            Enumerable.Range(start, end - start + 1)
                .Select(x => new NullableKeyValuePair<long, string>(x, x.ToString(CultureInfo.CurrentCulture)))
                .ToList();
    }
}
