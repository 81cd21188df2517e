/*
 * Data source for user unit entries and their symbols, each a sequence of nullable long/string
 * pairs.
 */
using System.Collections.Generic;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IUserUnitDataRepository
    {
        IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

        IEnumerable<NullableKeyValuePair<long, string>> UserUnitSymbols { get; }
    }
}
