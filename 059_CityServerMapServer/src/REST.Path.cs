/*
 * Saves, lists and deletes two kinds of named scene route per map service in the MAPSERVER_PATH
 * table. Each row is keyed by map service name, a kind tag (路线 or 漫游) and the route name, and the
 * route's settings are stored as JSON in PATHINFO. The public methods build or select routes from
 * their string parameters and hand them to three shared private helpers. The POST variants read
 * the same names from a form body through PostParams and then delegate. Save and delete replies
 * are a JSON object with success and message fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The routes of a map service's scene: the flight routes (路线: speeds, lean angle, height, the
    /// features lit along it and its segments, a RoamPath) and the roaming routes (漫游: speed, model,
    /// sight direction, height, distance and its points, a pathRoamInfo), kept by name in the table
    /// MAPSERVER_PATH (schema/059_CityServerMapServer.sql); saving a name held replaces that route.
    /// </summary>
    public partial class REST
    {
        public Message SavePathOperate(string mapServerName, string pathname, string strightSpeed, string angleSpeed, string leanAngle, string height, string heightlightPoint, string lineInfo)
        {
            // The route is built inside a lambda so that SaveMapServerPath can refuse a blank name
            // before any parsing, and can catch a JsonException from the two list parameters. A
            // null or empty list parameter is stored as an empty list.
            return SaveMapServerPath(mapServerName, "路线", pathname, () => new RoamPath
            {
                pathname = pathname, strightSpeed = strightSpeed, angleSpeed = angleSpeed, leanAngle = leanAngle, height = height,
                heightlightPoint = string.IsNullOrEmpty(heightlightPoint) ? new List<highlightInfo>() : JsonConvert.DeserializeObject<List<highlightInfo>>(heightlightPoint),
                lineInfo = string.IsNullOrEmpty(lineInfo) ? new List<line>() : JsonConvert.DeserializeObject<List<line>>(lineInfo)
            });
        }

        public Message SavePathOperatePost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            // A field missing from the body arrives as null: the list fields then become empty
            // lists, while the scalar settings are stored as null.
            return SavePathOperate(mapServerName, p["pathname"], p["strightSpeed"], p["angleSpeed"], p["leanAngle"], p["height"], p["heightlightPoint"], p["lineInfo"]);
        }

        public Message GetPathList(string mapServerName)
        {
            return MapServerPathList<RoamPath>(mapServerName, "路线");
        }

        public Message GetPathListPost(string mapServerName, Stream requestStream)
        {
            // The body is ignored; listing needs only the map service name from the address.
            return GetPathList(mapServerName);
        }

        public Message DeletePathOperate(string mapServerName, string pathname)
        {
            return DeleteMapServerPath(mapServerName, "路线", pathname);
        }

        public Message DeletePathOperatePost(string mapServerName, Stream requestStream)
        {
            // A route name absent from the body is turned into an empty string by
            // DeleteMapServerPath. SaveMapServerPath refuses blank names, so this code never saves
            // a row under such a name.
            return DeletePathOperate(mapServerName, PostParams(requestStream)["pathname"]);
        }

        public Message RoamSavePathOperate(string mapServerName, string pathname, string Speed, string model, string sightDirection, string pointInfo, string height, string distance)
        {
            // The scalar settings are stored as the strings given. pointInfo must be a JSON array
            // of number arrays, such as [[1.5,2.0],[3,4]].
            return SaveMapServerPath(mapServerName, "漫游", pathname, () => new pathRoamInfo
            {
                pathname = pathname, Speed = Speed, model = model, sightDirection = sightDirection, height = height, distance = distance,
                pointInfo = string.IsNullOrEmpty(pointInfo) ? new List<List<double>>() : JsonConvert.DeserializeObject<List<List<double>>>(pointInfo)
            });
        }

        public Message RoamSavePathOperatePost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return RoamSavePathOperate(mapServerName, p["pathname"], p["Speed"], p["model"], p["sightDirection"], p["pointInfo"], p["height"], p["distance"]);
        }

        public Message RoamGetPathList(string mapServerName)
        {
            return MapServerPathList<pathRoamInfo>(mapServerName, "漫游");
        }

        public Message RoamGetPathListPost(string mapServerName, Stream requestStream)
        {
            return RoamGetPathList(mapServerName);
        }

        public Message RoamDeletePathOperate(string mapServerName, string pathname)
        {
            return DeleteMapServerPath(mapServerName, "漫游", pathname);
        }

        public Message RoamDeletePathOperatePost(string mapServerName, Stream requestStream)
        {
            return RoamDeletePathOperate(mapServerName, PostParams(requestStream)["pathname"]);
        }

        /// <summary>
        /// For example, PathAnswer(true, "保存成功") yields {"success":true,"message":"保存成功"}.
        /// </summary>
        private static Message PathAnswer(bool success, string message)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(new { success, message }), "application/json; charset=utf-8");
        }

        /// <summary>The route that make gives (its settings read from the request), under its name; a route without a name, or whose lists are no JSON, is refused.</summary>
        private static Message SaveMapServerPath(string mapServerName, string kind, string pathname, Func<object> make)
        {
            // This check runs first, so a blank name never touches the database or the JSON
            // parser.
            if (string.IsNullOrWhiteSpace(pathname))
            {
                return PathAnswer(false, "路线名称不能为空");
            }
            object route;
            try
            {
                // make is only invoked here; a JsonException from a bad list parameter becomes a
                // failure reply that includes the parser's message.
                route = make();
            }
            catch (JsonException e)
            {
                return PathAnswer(false, "路线数据无效：" + e.Message);
            }
            string err;
            SqlParameter[] key = { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@kind", kind), new SqlParameter("@name", pathname) };
            // Deleting the same key first is what makes a save under an existing name replace that
            // route. Without it, a second row would appear and the list would return both. This
            // call's row count is not checked, and err is overwritten by the insert below.
            DataBaseHelper.ExecuteNonQuery("DELETE FROM MAPSERVER_PATH WHERE MAPSERVERNAME = @mapServerName AND PATHTYPE = @kind AND PATHNAME = @name", key, out err);
            int rows = DataBaseHelper.ExecuteNonQuery("INSERT INTO MAPSERVER_PATH (MAPSERVERNAME, PATHTYPE, PATHNAME, PATHINFO) VALUES (@mapServerName, @kind, @name, @info)",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@kind", kind), new SqlParameter("@name", pathname), new SqlParameter("@info", JsonConvert.SerializeObject(route)) }, out err);
            // Success requires exactly one inserted row; any other count reports the database
            // error text.
            return rows == 1 ? PathAnswer(true, "保存成功") : PathAnswer(false, "保存失败：" + err);
        }

        private static Message MapServerPathList<T>(string mapServerName, string kind)
        {
            // Rows come back ordered by PATHNAME. Each PATHINFO is deserialized as T and
            // serialized again, so the reply holds only the properties of T; for example, RoamPath
            // for 路线.
            DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT PATHINFO FROM MAPSERVER_PATH WHERE MAPSERVERNAME = @mapServerName AND PATHTYPE = @kind ORDER BY PATHNAME",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@kind", kind) });
            List<T> routes = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                routes.Add(JsonConvert.DeserializeObject<T>(row["PATHINFO"].ToString()));
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(routes), "application/json; charset=utf-8");
        }

        private static Message DeleteMapServerPath(string mapServerName, string kind, string pathname)
        {
            string err;
            int rows = DataBaseHelper.ExecuteNonQuery("DELETE FROM MAPSERVER_PATH WHERE MAPSERVERNAME = @mapServerName AND PATHTYPE = @kind AND PATHNAME = @name",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@kind", kind), new SqlParameter("@name", pathname ?? "") }, out err);
            // A delete that matches no row is reported as failure, with the name that was asked
            // for.
            return rows > 0 ? PathAnswer(true, "删除成功") : PathAnswer(false, "路线不存在：" + pathname);
        }
    }
}
