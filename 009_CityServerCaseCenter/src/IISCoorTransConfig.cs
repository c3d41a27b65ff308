/*
 * Reads coordinate transformation settings from JSON: a database flag, transformation parameters,
 * and a list of string-to-string maps of transform data.
 */
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CityServer.CaseCenter
{
    public class IISCoorTransConfig
    {
        public string DBFlag;
        public CoorTransConfig trans_params;
        public List<Dictionary<string,string>> transDatas;
        public static IISCoorTransConfig fromJSON(string json)
        {
            // Deserializes with Json.NET plus a JsonParamConverter instance; malformed JSON throws
            // a Json.NET exception instead of returning an object.
            return JsonConvert.DeserializeObject<IISCoorTransConfig>(json, new JsonParamConverter());
        }
    }
}
