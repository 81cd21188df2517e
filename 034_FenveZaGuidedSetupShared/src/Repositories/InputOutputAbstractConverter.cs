/*
 * Reads JSON declared as TInterface by deserializing it as TConcrete; writing is left to
 * Newtonsoft's default handling.
 */
using System;
using Newtonsoft.Json;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    /// <summary>
    /// Lets Newtonsoft read an interface-typed element as the concrete class that implements it.
    /// </summary>
    public sealed class InputOutputAbstractConverter<TConcrete, TInterface> : JsonConverter
        where TConcrete : TInterface
    {
        public override bool CanWrite => false;

        /// <summary>
        /// Only the exact interface type matches, so the nested Deserialize of TConcrete does not
        /// come back into this converter.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(TInterface);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => serializer.Deserialize<TConcrete>(reader);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => throw new NotSupportedException();
    }
}
