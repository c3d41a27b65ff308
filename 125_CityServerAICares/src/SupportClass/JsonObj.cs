using Newtonsoft.Json.Linq;

namespace CityServer.AICares.SupportClass
{
    /// <summary>A JSON text read for its properties (the weather history's answer), on Newtonsoft.Json.</summary>
    public class JsonObj : JsonProperty
    {
        private JsonObj(JToken token) : base(token)
        {
        }

        public static JsonObj Parse(string text)
        {
            return new JsonObj(JToken.Parse(text));
        }
    }

    /// <summary>A value in a JSON text: its properties by name, its items by index, its text.</summary>
    public class JsonProperty
    {
        private readonly JToken token;

        protected JsonProperty(JToken token)
        {
            this.token = token;
        }

        public JsonProperty this[string name]
        {
            get { return new JsonProperty(token[name]); }
        }

        public JsonProperty this[int index]
        {
            get { return new JsonProperty(token[index]); }
        }

        /// <summary>The number of items of an array.</summary>
        public int Count
        {
            get { return ((JArray)token).Count; }
        }

        public static explicit operator string(JsonProperty property)
        {
            return property.token == null ? null : (string)property.token;
        }
    }
}
