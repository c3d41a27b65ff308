/*
 * Base for Json.NET converters that choose a concrete type while reading: the subclass's Create
 * inspects the buffered JSON object and returns an instance, which the serializer then fills.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;

namespace CityServer.DataTypes
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the whole object first lets Create read any property before the target
            // exists; the reader must be positioned on a JSON object.
            var jsonObject = JObject.Load(reader);
            var target = Create(objectType, jsonObject);
            // A fresh reader over the buffered object is needed because the original reader has
            // already moved past it.
            serializer.Populate(jsonObject.CreateReader(), target);
            return target;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
