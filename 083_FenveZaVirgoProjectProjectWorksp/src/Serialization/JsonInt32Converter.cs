/*
 * Makes JSON integers read back as Int32 instead of the Int64 that Json.NET produces by default.
 * This keeps numbers stored in object-typed values, such as view arguments, as Int32 after a load.
 * The converter only reads; writing is left to the serializer.
 */
using System;
using Newtonsoft.Json;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Serialization
{
    /// <summary>
    /// Converts deserialized integer values into <see cref="int"/>.
    /// </summary>
    public class JsonInt32Converter : JsonConverter
    {
        /// <inheritdoc />
        public override bool CanWrite => false;

        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Never reached when writing, because CanWrite is false.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // An integer outside the Int32 range, such as 3000000000, makes Convert.ToInt32 throw
            // OverflowException. Every other token is handed back to the serializer.
            return reader.TokenType == JsonToken.Integer ? Convert.ToInt32(reader.Value) : serializer.Deserialize(reader);
        }

        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Int32) || objectType == typeof(Int64) || objectType == typeof(object);
        }
    }
}
