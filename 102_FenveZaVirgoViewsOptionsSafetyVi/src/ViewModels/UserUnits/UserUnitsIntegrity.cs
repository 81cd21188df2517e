namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits
{
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;
	using FenveZa.Core;
	using FenveZa.Devices;
	using FenveZa.PropertyCollection;
	using FenveZa.Services.UI.Views;

	public static class UserUnitsIntegrity
	{
		/// <summary>
		/// Property name used to store the hash value of user units configuration.
		/// </summary>
		public const string UserUnitHashPropertyName = "Safety.UserUnitsConfigurationHash";

		/// <summary>
		/// Check if user units for the specified device have been changed since
		/// last saved to device. 
		/// </summary>
		/// <param name="device">Device that user units will be checked for.</param>
		/// <returns>Returns true if user user units are unchanged.</returns>
		public static bool CheckForDevice(IDevice device)
		{
			// The stored default is an empty string, so a device without units and without a
			// stored hash counts as unchanged. A device that is not an IPropertyCollection gives
			// null, which never matches.
			var currentHash = (device as IPropertyCollection)?.GetPropertyValue(UserUnitHashPropertyName, string.Empty);
			var hash = CurrentUserUnitConfigurationHash(device);

			return hash == currentHash;
		}

		/// <summary>
		/// Update device hash with new hash based
		/// on existing user units.
		/// </summary>
		/// <param name="device">Device to update hash on.</param>
		public static void UpdateDevice(IDevice device)
		{
			// A device that is not an IPropertyCollection is silently left unchanged.
			var hash = CurrentUserUnitConfigurationHash(device);
			(device as IPropertyCollection)?.SetProperty(UserUnitHashPropertyName, hash);
		}

		/// <summary>
		/// Get hash based on current user unit configuration. If no user units exist
		/// then an empty result is returned.
		/// </summary>
		/// <param name="device">Device for user unit retrieval.</param>
		/// <returns>Hash of string user unit configuration, or an empty string if no units exist.</returns>
		private static string CurrentUserUnitConfigurationHash(IDevice device)
		{
			var userUnitManager = IoC.GetInstance<IUserUnitManager>();
			var userUnits = userUnitManager.GetUserUnits(device);

			// No units gives an empty string rather than a hash, matching the stored default.
			if (!userUnits.Any())
			{
				return string.Empty;
			}

			return HashUserUnits(userUnits);
		}

		/// <summary>
		/// Hash the user unit configuration. User units are ordered
		/// by ID to have a consistent ordering of hash.
		/// </summary>
		/// <param name="list">List of user units.</param>
		/// <returns>Encoded string of user unit configuration.</returns>
		private static string HashUserUnits(System.Collections.Generic.IEnumerable<UserUnit> list)
		{
			var all = new StringBuilder();
			// Sorting by Id makes the hash independent of enumeration order. Unit strings are
			// concatenated with no separator between units.
			list
				.OrderBy(userUnit => userUnit.Id)
				.Select(userUnit => new UserUnitFullString(userUnit))
				.Aggregate(all, (hash, fullString) => hash.Append(fullString.ToString()));

			// SHA-256 gives 32 bytes, which is 44 Base64 characters. Any change to this
			// serialization changes every stored hash, so existing devices will then report
			// changed units.
			var encoded = Encoding.UTF8.GetBytes(all.ToString());

			byte[] hastByteArray;
			using (SHA256 sha256 = SHA256.Create())
			{
				hastByteArray = sha256.ComputeHash(encoded);
			}

			return System.Convert.ToBase64String(hastByteArray);
		}

		/// <summary>
		/// Copies the unit through the base constructor solely to override ToString.
		/// </summary>
		private class UserUnitFullString : UserUnit
		{
			public UserUnitFullString(UserUnit userUnit) 
				: base(userUnit.Id, userUnit.Name, userUnit.Symbol, userUnit.Numerator, userUnit.Denominator, userUnit.UnitId, userUnit.ParameterWhitelist, userUnit.ParameterBlacklist)
			{
			}
			
			public override string ToString()
			{
				// Data entries are sorted by key, each prefixed with a comma. For example, keys
				// Name and Symbol give ",Name:x,Symbol:y".
				return
					Data.Keys.OrderBy(key => key).Aggregate(
						"",
						(aggregate, key) => $"{aggregate},{key}:{Data[key]}");
			}
		}
	}
}
