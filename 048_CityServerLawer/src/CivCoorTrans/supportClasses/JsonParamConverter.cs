/*
 * Lets Newtonsoft.Json deserialize abstractly typed fields into the right concrete class. The base
 * converter loads the JSON object and asks the subclass which instance to build, then copies the
 * JSON values into that instance. JsonParamConverter makes that choice from the paramType field.
 */
using System;
using Newtonsoft.Json.Linq;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public abstract class JsonCreationConverter<T> : Newtonsoft.Json.JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);

        /// <summary>
        /// This also matches BaseParam subclasses, but the concrete type still comes from
        /// paramType, not from the declared property type.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            try
            {
                JObject jObject = JObject.Load(reader);
                T target = Create(objectType, jObject);
                // Populate fills the fields of the instance Create chose, so the concrete type's
                // own fields, such as DX or WX, are read.
                serializer.Populate(jObject.CreateReader(), target);
                return target;
            }
            catch
            {
                // Any failure becomes a null value: malformed JSON, a missing paramType, or an
                // unknown paramType, where Create returns null and Populate then fails.
                return null;
            }
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Writing is not supported, so serializing a BaseParam through this converter throws.
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// BaseParam的js转换器
    /// </summary>
    public class JsonParamConverter : JsonCreationConverter<BaseParam>
    {
        protected override BaseParam Create(Type objectType, JObject jsonObject)
        {
            switch (jsonObject["paramType"].ToString())
            {
                case BaseParam.TYPE_SEVEN_PARAM:
                    return new SevenParam();
                case BaseParam.TYPE_FOUR_PARAM:
                    return new FourParam();
                case BaseParam.TYPE_TWO_PARAM:
                    return new TwoParam();
            }

            return null;
        }
    }
}
