/*
 * Detects whether a device's user unit configuration has changed since it was last recorded.
 * UpdateDevice stores a SHA-256 digest of the device's user units, in Base64, as a device
 * property. CheckForDevice recomputes the digest and compares it with the stored one. The digest
 * is empty when the device has no user units. Units are sorted by Id and their data by key, so the
 * same configuration always gives the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.PropertyCollection;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits
{
    public static class UserUnitsIntegrity
    {
        public const string UserUnitHashPropertyName = "Safety.UserUnitsConfigurationHash";

        public static bool CheckForDevice(IDevice device)
        {
            // If the device is not a property collection, this is null and the check fails,
            // because the recomputed hash is never null.
            var deviceHash = (device as IPropertyCollection)?.GetPropertyValue(UserUnitHashPropertyName, string.Empty);
            var deviceCurrentHash = CurrentUserUnitConfigurationHash(device);

            return deviceCurrentHash == deviceHash;
        }

        public static void UpdateDevice(IDevice device)
        {
            // Does nothing when the device is not a property collection.
            var hash = CurrentUserUnitConfigurationHash(device);

            (device as IPropertyCollection)?.SetProperty(UserUnitHashPropertyName, hash);
        }

        private static string CurrentUserUnitConfigurationHash(IDevice device)
        {
            var userUnits = IoC.GetInstance<IUserUnitManager>().GetUserUnits(device);

            // With no user units the result is the empty string rather than the hash of empty
            // text.
            if (!userUnits.Any())
                return string.Empty;

            return HashUserUnits(userUnits);
        }

        /// <summary>
        /// Wraps a UserUnit only to replace ToString with a full listing of its data, copying its
        /// fields through the base constructor.
        /// </summary>
        private class UserUnitFullString : UserUnit
        {
            public UserUnitFullString(UserUnit userUnit) 
                : base(userUnit.Id, userUnit.Name, userUnit.Symbol, userUnit.Numerator, userUnit.Denominator, userUnit.UnitId, userUnit.ParameterWhitelist, userUnit.ParameterBlacklist)
            {
            }

            public override string ToString()
            {
                // Lists each data entry as ",key:value" in key order, so Data {b:2, a:1} becomes
                // ",a:1,b:2" whatever the dictionary's enumeration order.
                return Data.Keys.OrderBy(key => key).Aggregate("", (aggregate, key) => string.Format("{0},{1}:{2}", aggregate, key, Data[key]));
            }
        }

        private static string HashUserUnits(IEnumerable<UserUnit> list)
        {
            var concatenated = list
                .OrderBy(userUnit => userUnit.Id) //That way we get the list in the same order every time
                .Select(userUnit => new UserUnitFullString(userUnit))
                .Aggregate(new StringBuilder(), (hash, fullString) => hash.Append(fullString));
            var bytes = Encoding.UTF8.GetBytes(concatenated.ToString());

            byte[] hashBytes;
            using (var sha256 = SHA256.Create())
            {
                hashBytes = sha256.ComputeHash(bytes);
            }

            // The 32-byte SHA-256 digest becomes a 44-character Base64 string.
            return Convert.ToBase64String(hashBytes);
        }
    }
}
