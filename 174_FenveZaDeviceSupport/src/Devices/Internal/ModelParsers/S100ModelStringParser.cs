/*
 * Resolves an S100 model string to a model by reading the number after the first hyphen and
 * returning the first model with that Value, or null.
 */
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices.Internal.ModelParsers
{
	/// <summary>
	/// Supports model string parsing for S100 devices
	/// </summary>
	internal class S100ModelStringParser : IModelStringParser
	{
		public bool IsApplicable(string input)
		{
			return (input?.Trim() ?? "").StartsWith("S100-");
		}

		public IModel GetModel(string input, int numberOfPowerModules, System.Collections.Generic.IEnumerable<IModel> models)
		{
			if(!this.IsApplicable(input))
			{
				return null;
			}

			var trimmed = input?.Trim() ?? "";
			// Requires at least six characters after "S100-", so "S100-12345" (10 characters) is
			// rejected.
			if (trimmed.Length < 11)
			{
				return null;
			}

			// The first hyphen is the one in the "S100-" prefix, so parsing starts at index 5.
			var substringStart = trimmed.IndexOf('-') + 1;
			var substring = trimmed.Substring(substringStart);
		
			IModel matchedModel = null;
			if (long.TryParse(substring, out long substringValue))
			{
				matchedModel = models.FirstOrDefault(m => m.Value == substringValue);
			}

			return matchedModel;
		}
	}
}
