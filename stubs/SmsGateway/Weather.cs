// Route of the HTTP stand-in: the weather forecast service that 012's weather jobs call (setting
// "WeatherServiceUrl", under /weather/). It answers from the cities and forecast days the test gives:
// getWeatherbyCityName (today and the next two days as an XML string array), city (the city list,
// version 1 "datas" or version 2 "success/result.dtList") and query (seven days by city name or id).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class WeatherCity
        {
            public string Id, Weaid, Name, Province;
            public List<WeatherDay> Days = new List<WeatherDay>();
        }

        public class WeatherDay
        {
            public DateTime Date;
            public string Weather, NightWeather, WindDirect, WindPower;
            public int High, Low;
        }

        public SmsGateway Weather(IList<WeatherCity> cities)
        {
            return Route("/weather/", (context, p, body) =>
            {
                string method = context.Request.Url.AbsolutePath.Substring("/weather/".Length);
                if (method == "getWeatherbyCityName")
                {
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    WeatherCity city = cities.FirstOrDefault(c => c.Name == p["theCityName"]);
                    var items = new List<string>();
                    if (city != null)
                    {
                        WeatherDay today = city.Days[0];
                        items.AddRange(new[] { city.Province, city.Name, city.Id, city.Id + ".jpg", today.Date.ToString("yyyy-MM-dd HH:mm:ss"), (today.High + today.Low) / 2 + "℃" });
                        foreach (WeatherDay d in city.Days.Take(3))
                        {
                            items.AddRange(new[] { d.Low + "℃/" + d.High + "℃", d.Date.ToString("M月d日") + " " + d.Weather, d.WindDirect + d.WindPower, d.Weather + ".gif", d.NightWeather + ".gif" });
                        }
                    }
                    return "<?xml version=\"1.0\" encoding=\"utf-8\"?><ArrayOfString xmlns=\"http://tempuri.org/\">"
                        + string.Concat(items.Select(i => "<string>" + SecurityElement.Escape(i) + "</string>")) + "</ArrayOfString>";
                }
                if (method == "city")
                {
                    var list = new JObject();
                    for (int i = 0; i < cities.Count; i++)
                    {
                        list[(i + 1).ToString()] = new JObject { ["weaid"] = cities[i].Weaid, ["citynm"] = cities[i].Name, ["cityid"] = cities[i].Id, ["area_1"] = cities[i].Province, ["area_2"] = cities[i].Name, ["area_3"] = "" };
                    }
                    return p["version"] == "2"
                        ? new JObject { ["success"] = "1", ["result"] = new JObject { ["status"] = "0", ["dataCount"] = cities.Count.ToString(), ["dtList"] = list } }.ToString()
                        : new JObject { ["status"] = "0", ["msg"] = "ok", ["dataCount"] = cities.Count.ToString(), ["datas"] = list }.ToString();
                }
                WeatherCity found = cities.FirstOrDefault(c => p["cityid"] != null ? c.Id == p["cityid"] : c.Name == p["city"]);
                if (method != "query" || found == null)
                {
                    return new JObject { ["status"] = "202", ["msg"] = "城市不存在" }.ToString();
                }
                WeatherDay first = found.Days[0];
                var daily = new JArray(found.Days.Select(d => new JObject
                {
                    ["date"] = d.Date.ToString("yyyy-MM-dd"), ["week"] = "星期" + "日一二三四五六"[(int)d.Date.DayOfWeek],
                    ["day"] = new JObject { ["weather"] = d.Weather, ["temphigh"] = d.High.ToString(), ["winddirect"] = d.WindDirect, ["windpower"] = d.WindPower },
                    ["night"] = new JObject { ["weather"] = d.NightWeather, ["templow"] = d.Low.ToString(), ["winddirect"] = d.WindDirect, ["windpower"] = d.WindPower }
                }));
                return new JObject
                {
                    ["status"] = "0", ["msg"] = "ok",
                    ["result"] = new JObject
                    {
                        ["city"] = found.Name, ["date"] = first.Date.ToString("yyyy-MM-dd"), ["week"] = daily[0]["week"], ["weather"] = first.Weather,
                        ["temphigh"] = first.High.ToString(), ["templow"] = first.Low.ToString(), ["windpower"] = first.WindPower, ["daily"] = daily
                    }
                }.ToString();
            });
        }
    }
}
