using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using Newtonsoft.Json.Linq;

// The members that the service's files call and that no file of the part holds, written from their callers.
namespace CityServer.IntegratedServer
{
    public partial class REST
    {
        /// <summary>The billing system's web service (营销) that the meter circle records are read from: the setting YX_URL.</summary>
        private static string YX_URL
        {
            get { return ConfigurationManager.AppSettings["YX_URL"]; }
        }

        /// <summary>A project's name from the "id|name" text that the equipment queries make of its ID.</summary>
        private static string GetGCMC(string idAndName)
        {
            int bar = idAndName.IndexOf('|');
            return bar < 0 ? "" : idAndName.Substring(bar + 1).Trim();
        }

        /// <summary>A query on the GIS database (the patrol results' classes); an error: none.</summary>
        private static DataTable GetGDBCDataTable(string sql)
        {
            string err;
            return DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out err);
        }

        /// <summary>A query on the patrol database (the repair events); an error: none.</summary>
        private static DataTable GetPatorlTable(string sql)
        {
            string err;
            return DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.PatrolConnectionString, out err);
        }
    }

    public static partial class PeltaTra
    {
        /// <summary>
        /// Carries the imported monthly business users' details (chanzhi_gsyhmx) into the users: no file shows
        /// which user table or columns take them, so it is not written and says so.
        /// </summary>
        public static Lawer.Status GsyhmxSaveToUser()
        {
            throw new NotImplementedException("GsyhmxSaveToUser");
        }
    }

    /// <summary>
    /// The route planning from a start through a list of points ("[x,y]" and "[[x,y],...]", as the operation's
    /// summary shows): the route passes the points in the order given, each leg the two-point route of 030's
    /// RoutePlaning2 (the Lawer's RoutePlaningClient2), one road path a leg. Text that is no such array is refused.
    /// </summary>
    public class RoutePlaningAnalyzeClient
    {
        private readonly List<MapPoint> points = new List<MapPoint>();

        public RoutePlaningAnalyzeClient(string startPnt, string pointList)
        {
            points.Add(Point(JArray.Parse(startPnt)));
            foreach (JToken p in JArray.Parse(pointList))
            {
                points.Add(Point(p));
            }
        }

        private static MapPoint Point(JToken p)
        {
            return new MapPoint((double)p[0], (double)p[1]);
        }

        public GalleryPathAnlyResult GetPaths()
        {
            GalleryPathAnlyResult result = new GalleryPathAnlyResult();
            for (int i = 1; i < points.Count; i++)
            {
                result.RoadPaths.AddRange(new RoutePlaningClient2(points[i - 1].toJSON(), points[i].toJSON()).GetPaths().RoadPaths);
            }
            return result;
        }
    }
}

namespace CityServer.Lawer.HiKConfigAPI
{
    /// <summary>
    /// The video platform's open API as the services call it: its address is the setting HiKApiUrl; a call
    /// sends the body (JSON) or the query to that address and the path named, and answers the platform's JSON.
    /// </summary>
    public static class HiK_API
    {
        private static string url = ConfigurationManager.AppSettings["HiKApiUrl"];

        public static object GetConfig()
        {
            return new { url };
        }

        public static object Reload()
        {
            ConfigurationManager.RefreshSection("appSettings");
            url = ConfigurationManager.AppSettings["HiKApiUrl"];
            return GetConfig();
        }

        public static object Post(string uri, string body)
        {
            return Send("POST", uri, body ?? "");
        }

        public static object Get(string uri, string parameters)
        {
            return Send("GET", string.IsNullOrEmpty(parameters) ? uri : uri + "?" + parameters, null);
        }

        private static object Send(string method, string path, string body)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ConfigurationErrorsException("HiKApiUrl");
            }
            using (var client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=UTF-8";
                string address = url.TrimEnd('/') + "/" + (path ?? "").TrimStart('/');
                string text = body == null ? client.DownloadString(address) : client.UploadString(address, method, body);
                return Newtonsoft.Json.JsonConvert.DeserializeObject(text);
            }
        }
    }
}
