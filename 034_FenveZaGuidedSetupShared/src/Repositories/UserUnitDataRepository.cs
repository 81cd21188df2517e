/*
 * Builds key/label lists for every UserUnitType member, with the member's integer value as key and
 * a localized name or symbol looked up by composed resource key. Nothing is cached: each
 * enumeration reruns the enum walk and the lookups.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Properties;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public class UserUnitDataRepository : IUserUnitDataRepository
    {
        public IEnumerable<NullableKeyValuePair<long, string>> UserUnits =>
            EnumHelper.GetEnumReferences<UserUnitType>().Select(x =>
            {
                // The key is "UserUnit" plus the member name; a missing resource entry yields a
                // null label.
                return new NullableKeyValuePair<long, string>((int)x, GetResourceString($"UserUnit{x}"));
            });

        public IEnumerable<NullableKeyValuePair<long, string>> UserUnitSymbols =>
            EnumHelper.GetEnumReferences<UserUnitType>().Select(x =>
            {
                return new NullableKeyValuePair<long, string>((int)x, GetResourceString($"UserUnitSymbol{x}")
                );
            });

        /// <summary>
        /// Reads through the ResourceManager, so the current UI culture selects which localized
        /// string is returned.
        /// </summary>
        private string GetResourceString(string key)
        {
            return Resources.ResourceManager.GetString(key);
        }
    }
}
