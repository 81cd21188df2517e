/*
 * Turns a value of T into indented XML with DataContractSerializer and stores that text as a
 * property under a given key, and reads it back the same way. Reading returns null when the key is
 * absent, the stored text is empty, or deserialization throws SerializationException.
 */
namespace FenveZa.Services.UI.UserUnitManager.Storage
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Xml;
	using FenveZa.PropertyCollection;
	using FenveZa.Services.UI.Views;

	internal static class SettingsAdapter<T> where T : class
	{
		private static IEnumerable<Type> KnownTypes { get; } = new List<Type>() { typeof(List<Guid>), typeof(List<string>) };
		/// <summary>
		/// Built once for each closed type T, with the known types, and shared by both methods.
		/// </summary>
		private static DataContractSerializer Serializer { get; } = new DataContractSerializer(typeof(T), KnownTypes);

		public static void WriteToSettings(IPropertyCollection propertyCollection, string settingKey, T setting)
		{
			using (var outStringWriter = new StringWriter())
			{
				// Create stream to write data to
				using (var writer = new XmlTextWriter(outStringWriter))
				{
					writer.Formatting = Formatting.Indented;

					// Serialize data to stream
				    Serializer.WriteObject(writer, setting);

					// Flush the stream
					writer.Flush();

					// Convert stream to string
					var settingValue = outStringWriter.ToString();

					// Save setting to property collection
				    propertyCollection.SetProperty(settingKey, settingValue, true);
				}
			}
		}

		public static T ReadFromSettings(IPropertyCollection propertyCollection, string settingKey)
		{
			// A missing key, an empty value and a failed read all give null, so callers cannot
			// tell them apart.
			if (!propertyCollection.HasProperty(settingKey))
			{
				return null;
			}

			var settings = propertyCollection.GetPropertyValue(settingKey, string.Empty);
			if (string.IsNullOrEmpty(settings))
			{
				return null;
			}

			try
			{
				using (var stringReader = new StringReader(settings))
				{
					using (var xmlReader = new XmlTextReader(stringReader))
					{
						// With DTDs prohibited and no resolver, the stored text cannot load
						// external entities or DTDs.
						xmlReader.DtdProcessing = DtdProcessing.Prohibit;
						xmlReader.XmlResolver = null;
						return (T)Serializer.ReadObject(xmlReader);
					}
				}
			}
			catch (SerializationException ex)
			{
				// Only SerializationException is caught; it is logged to the console and the
				// method then returns null.
				Console.WriteLine(ex);
			}

			return null;
		}
	}
}
