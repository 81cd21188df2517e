using System;
using Newtonsoft.Json;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Utils
{
    /// <summary>
    /// Convert between a uint and a hex formatted JSON string
    /// </summary>
    public sealed class HexStringJsonConverter : JsonConverter
    {
        /// <summary>
        /// Write a hex string for a uint value
        /// </summary>
        /// <param name="writer">JsonWriter to write to</param>
        /// <param name="value">uint to write</param>
        /// <param name="serializer">The calling serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes lowercase hex with a 0x prefix and no padding; for example, 255 becomes
            // "0xff".
            writer.WriteValue(string.Format("0x{0:x}", value));
        }

        /// <summary>
        /// Read a hex formatted string into a uint
        /// </summary>
        /// <param name="reader">JsonReader to read from</param>
        /// <param name="objectType">Type objectType to make sure it's right</param>
        /// <param name="existingValue">The existing value to deserialize</param>
        /// <param name="serializer">The calling serializer</param>
        /// <returns>The actual object value</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A token that is not a string fails this cast, so JSON numbers are not accepted.
            var value = (string)reader.Value;
            // The prefix check is case-sensitive, so "0X1F" and unprefixed "1f" are rejected.
            if ((value == null) || !value.StartsWith("0x"))
            {
                throw new JsonSerializationException();
            }

            // Base-16 conversion accepts the 0x prefix; for example, "0xff" gives 255. Values
            // above 0xffffffff throw OverflowException.
            return Convert.ToUInt32(value, 16);
        }

        /// <summary>
        /// Check if the serializer can convert this type
        /// </summary>
        /// <param name="objectType">Object type to check</param>
        /// <returns>True if a uint</returns>
        public override bool CanConvert(Type objectType)
        {
            // Only uint is converted; other integer widths are left to the default serializer.
            return typeof(uint) == objectType;
        }
    }
}
