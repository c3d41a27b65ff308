/*
 * Serves weather forecasts, stored weather history and background coordinate conversion for the
 * REST service. GetWeather maps the default city's flat string array into WeatherData. The
 * seven-day methods all go through QueryWeather, which parses the JSON reply and, only on a
 * successful status, writes every day into WEATHER_HISTORY before returning. As a result, history
 * exists only for cities and days that an earlier forecast query has fetched. Coordinate
 * conversion is handed to CoordsFileTransformer: a caller starts it with CoordsTransformation and
 * then polls IsCoodsTransformationSuccess with the same file name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.supportClasses;
using CityServer.Lawer;
using CityServer.WeatherService;
using Newtonsoft.Json;

namespace CityServer.Common
{
    /// <summary>
    /// 天气预报（天气预报服务，设置 WeatherServiceUrl；默认城市为设置 WeatherCity）。
    /// 查到的七天预报按城市和日期存入 WEATHER_HISTORY，历史天气从那里查。
    /// 坐标转换：CityTemp\方案名\CoordsTransformation\ 下的文件在后台逐行转换。
    /// </summary>
    public partial class REST
    {
        #region 天气预报

        /// <summary>
        /// 默认城市当天和后两天的天气
        /// </summary>
        public Message GetWeather()
        {
            string city = ConfigurationManager.AppSettings["WeatherCity"];
            if (string.IsNullOrWhiteSpace(city))
            {
                // A missing or blank setting is rejected before any web request is made.
                return Fault("没有配置天气预报的城市（WeatherCity）");
            }
            string[] w;
            try
            {
                // Any failure is caught here and turned into a fault carrying the exception
                // message, including the client's own exception when WeatherServiceUrl is not set.
                w = new WeatherWebService().getWeatherbyCityName(city);
            }
            catch (Exception ex)
            {
                return Fault("查询天气预报失败：" + ex.Message);
            }
            // Indices 0 to 20 are read below, so at least 21 entries are needed: six header values
            // plus five values for each of three days (6 + 15 = 21). A shorter reply, such as an
            // empty array, becomes a fault.
            if (w.Length < 21)
            {
                return Fault("没有查询到城市" + city + "的天气");
            }
            // Day n's five values start at index 6 + 5×(n−1), so the first day uses 6–10, the
            // second 11–15 and the third 16–20.
            return Json(new WeatherData
            {
                province = w[0], cityName = w[1], cityCode = w[2], cityPicture = w[3], realtime = w[4], currentTemperature = w[5],
                temperatureFirst = w[6], forcastFirst = w[7], windDescripFirst = w[8], presentPictureFirst = w[9], futurePictureFirst = w[10],
                temperatureSecond = w[11], forcastSecond = w[12], windDescripSecond = w[13], presentPictureSecond = w[14], futurePictureSecond = w[15],
                temperatureThird = w[16], forcastThird = w[17], windDescripThird = w[18], presentPictureThird = w[19], futurePictureThird = w[20]
            });
        }

        /// <summary>
        /// 七天预报（按城市名或城市ID）；成功（status 为 0）时存入历史天气。出错时 error 为原因。
        /// </summary>
        private static WeatherDataSource QueryWeather(string cityName, string cityId, out string error)
        {
            // On success error stays null; callers test only the returned value and pass error to
            // Fault when that value is null.
            error = null;
            WeatherDataSource source;
            try
            {
                // Passing a null cityId makes the client query by name; a non-empty cityId always
                // takes precedence over the name.
                source = JsonConvert.DeserializeObject<WeatherDataSource>(new WeatherWebService().Query(cityName, cityId));
            }
            catch (Exception ex)
            {
                error = "查询天气预报失败：" + ex.Message;
                return null;
            }
            // status is compared as text, and anything other than "0" counts as a failure, so
            // nothing is saved.
            if (source == null || source.status != "0")
            {
                // On failure the service's own msg becomes the error text.
                error = source == null ? "天气预报服务没有回复" : source.msg;
                return null;
            }
            // Saving runs on every successful query, so each of the three seven-day endpoints also
            // refreshes stored history.
            SaveWeatherHistory(source.result);
            return source;
        }

        private static void SaveWeatherHistory(WeatherDataInfo info)
        {
            foreach (WeatherDaily day in info.daily)
            {
                // Day weather, high temperature and wind come from the day part; night weather and
                // the low temperature come from the night part.
                var parameters = new[]
                {
                    P("@city", info.city), P("@date", day.date), P("@week", day.week), P("@day", day.day.weather), P("@night", day.night.weather),
                    P("@high", day.day.temphigh), P("@low", day.night.templow), P("@direct", day.day.winddirect), P("@power", day.day.windpower), P("@time", Now())
                };
                // The row is keyed by the reply's city name and the day's date. If the update
                // changes no row, the pair is new and is inserted, so repeated queries refresh
                // values and UPDATETIME instead of adding duplicates.
                if (Execute(@"update WEATHER_HISTORY set WEEK=@week, WEATHER_DAY=@day, WEATHER_NIGHT=@night, TEMPHIGH=@high, TEMPLOW=@low, WINDDIRECT=@direct,
                              WINDPOWER=@power, UPDATETIME=@time where CITY=@city and WEATHERDATE=@date", parameters) == 0)
                {
                    // The insert gets new parameter objects with the same names and values instead
                    // of reusing the array already handed to the update.
                    Execute(@"insert into WEATHER_HISTORY(CITY,WEATHERDATE,WEEK,WEATHER_DAY,WEATHER_NIGHT,TEMPHIGH,TEMPLOW,WINDDIRECT,WINDPOWER,UPDATETIME)
                              values (@city,@date,@week,@day,@night,@high,@low,@direct,@power,@time)", parameters.Select(p => P(p.ParameterName, p.Value)).ToArray());
                }
            }
        }

        /// <summary>
        /// 城市未来七天的天气（按城市ID）
        /// </summary>
        public Message GetOneWeekWeather(string cityid)
        {
            // An empty ID is rejected before any request to the service.
            if (string.IsNullOrWhiteSpace(cityid))
            {
                return Fault("城市ID不能为空");
            }
            string error;
            WeatherDataSource source = QueryWeather(null, cityid, out error);
            // Only the daily list is returned here, unlike GetTotalWeekWeather, which returns the
            // whole result.
            return source == null ? Fault(error) : Json(source.result.daily);
        }

        /// <summary>
        /// 城市列表导出为 .xls
        /// </summary>
        public Stream ExportCitysToExcel()
        {
            CityResult cities = JsonConvert.DeserializeObject<CityResult>(new WeatherWebService().GetCityList(1));
            // Rows are sorted by the dictionary key, and each holds six values in the same order
            // as the headers below.
            var rows = cities.datas.OrderBy(c => c.Key).Select(c => new[] { c.Value.weaid, c.Value.citynm, c.Value.cityid, c.Value.area_1, c.Value.area_2, c.Value.area_3 });
            return Download(ExcelTools.Workbook("城市列表", new[] { "weaid", "城市", "城市ID", "一级区域", "二级区域", "三级区域" }, rows), "城市列表.xls", "application/vnd.ms-excel");
        }

        /// <summary>
        /// 七天各个时段（白天、夜间）的天气：先在城市列表里按城市ID找到城市，再查它的预报
        /// </summary>
        public Message GetOneWeekWeatherNew(string cityId)
        {
            WeatherWeek week;
            try
            {
                week = JsonConvert.DeserializeObject<WeatherWeek>(new WeatherWebService().GetCityList(2));
            }
            catch (Exception ex)
            {
                return Fault("查询城市列表失败：" + ex.Message);
            }
            // The value may match either cityid or weaid, and the first match found in the
            // dictionary is used; an unknown or null value gives a fault.
            CityInfo city = week.result.dtList.Values.FirstOrDefault(c => c.cityid == cityId || c.weaid == cityId);
            if (city == null)
            {
                return Fault("没有该城市：" + cityId);
            }
            string error;
            // The forecast is looked up by the matched city's name, not by the ID the caller gave.
            WeatherDataSource source = QueryWeather(city.citynm, null, out error);
            if (source == null)
            {
                return Fault(error);
            }
            // Each day becomes two entries, day then night, so seven days give fourteen periods;
            // the day entry carries temphigh and the night entry templow.
            var periods = source.result.daily.SelectMany(d => new[]
            {
                new { date = d.date, week = d.week, period = "白天", weather = d.day.weather, temperature = d.day.temphigh, winddirect = d.day.winddirect, windpower = d.day.windpower, img = d.day.img },
                new { date = d.date, week = d.week, period = "夜间", weather = d.night.weather, temperature = d.night.templow, winddirect = d.night.winddirect, windpower = d.night.windpower, img = d.night.img }
            });
            return Json(new { city = city.citynm, cityid = city.cityid, periods = periods });
        }

        /// <summary>
        /// 城市的七天天气预报（含当天的概况）
        /// </summary>
        public Message GetTotalWeekWeather(string cityName)
        {
            if (string.IsNullOrWhiteSpace(cityName))
            {
                return Fault("城市名称不能为空");
            }
            string error;
            WeatherDataSource source = QueryWeather(cityName, null, out error);
            return source == null ? Fault(error) : Json(source.result);
        }

        /// <summary>
        /// 历史天气：存下的某城市一段日期内的天气
        /// </summary>
        public Message GetWeatherHistory(string cityName, string startDate, string endDate)
        {
            DateTime start, end;
            // A blank city or either date failing to parse returns a fault before the database is
            // touched.
            if (string.IsNullOrWhiteSpace(cityName) || !DateTime.TryParse(startDate, out start) || !DateTime.TryParse(endDate, out end))
            {
                return Fault("城市名称和起止日期不正确");
            }
            // Both ends are inclusive. The dates are rewritten as yyyy-MM-dd, so any input format
            // that parses is compared in that two-digit text form.
            DataTable dt = Query("select * from WEATHER_HISTORY where CITY=@city and WEATHERDATE>=@start and WEATHERDATE<=@end order by WEATHERDATE",
                P("@city", cityName), P("@start", start.ToString("yyyy-MM-dd")), P("@end", end.ToString("yyyy-MM-dd")));
            return Json(dt.Rows.Cast<DataRow>().Select(r => new
            {
                city = DBTool.ToString(r["CITY"]),
                date = DBTool.ToString(r["WEATHERDATE"]),
                week = DBTool.ToString(r["WEEK"]),
                dayWeather = DBTool.ToString(r["WEATHER_DAY"]),
                nightWeather = DBTool.ToString(r["WEATHER_NIGHT"]),
                temphigh = DBTool.ToString(r["TEMPHIGH"]),
                templow = DBTool.ToString(r["TEMPLOW"]),
                winddirect = DBTool.ToString(r["WINDDIRECT"]),
                windpower = DBTool.ToString(r["WINDPOWER"])
            }));
        }

        #endregion

        #region 坐标转换

        /// <summary>
        /// 开始转换 CityTemp\方案名\CoordsTransformation\文件名 的坐标（后台进行，用 IsCoodsTransformationSuccess 查结果）
        /// </summary>
        public Message CoordsTransformation(string fileName, string ellipsoidType, string middleLine, double xoffset, double yoffset, string to)
        {
            // Start returns null when conversion has begun, otherwise the error text; the files
            // are taken from the temp subfolder named by CoordsFileTransformer.Folder.
            string error = CoordsFileTransformer.Start(TempFolder(CoordsFileTransformer.Folder), fileName, ellipsoidType, middleLine, xoffset, yoffset, to);
            return error == null ? Success("开始转换") : Fault(error);
        }

        public Message IsCoodsTransformationSuccess(string fileName)
        {
            CoordsFileTransformer.State state = CoordsFileTransformer.GetState(fileName);
            // A null state means no conversion has been started for this file name.
            if (state == null)
            {
                return Fault("没有该文件的转换");
            }
            // finished and success are reported separately, so a caller can tell a conversion
            // still running from one that ended in failure.
            return Json(new { fileName = fileName, finished = state.finished, success = state.success, message = state.message, resultFile = state.resultFile, count = state.count });
        }

        #endregion
    }
}
