/*
 * Keeps per-user saved settings keyed by the GONGHAO column (named map display areas, named query
 * expressions and named statistics conditions), plus the rolling messages shown to clients. Each
 * saved entry is identified by the pair of GONGHAO and NAME, and lookups, overwrites and deletes
 * all go through that pair. The Post variants parse form fields from the request body and call the
 * plain methods, which answer with a Message built by Success, Fault or Json. Map areas are parsed
 * and re-serialized with Newtonsoft.Json before storage. Both kinds of condition are upserted by
 * trying an update first and inserting only when no row changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.Common
{
    /// <summary>
    /// 用户保存的东西（主库，按工号）：地图显示范围（CIV_MAPSHOWAREA）、查询表达式（CIV_SQLCONDITION）、
    /// 统计分析条件（CIV_STATISTICSCONDITION）；以及各端的滚动信息（CIV_ROLLINGDISPLAY）
    /// </summary>
    public partial class REST
    {
        #region 地图显示范围

        public Message AddMapShowArea(string name, string gonghao, string area, string layers)
        {
            // Name and user number are both required because together they identify the area.
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(gonghao))
            {
                return Fault("名称和工号不能为空");
            }
            Polygon polygon;
            List<MapShowAreaLayer> layerList;
            try
            {
                // A null area becomes an empty string because JsonConvert.DeserializeObject
                // rejects null with an ArgumentNullException, which the JsonException handler
                // would not catch. An empty string instead yields null, which the polygon check
                // below rejects.
                polygon = JsonConvert.DeserializeObject<Polygon>(area ?? "");
                // Blank layers mean no layers, and they are stored as an empty JSON array.
                layerList = string.IsNullOrWhiteSpace(layers) ? new List<MapShowAreaLayer>() : JsonConvert.DeserializeObject<List<MapShowAreaLayer>>(layers);
            }
            catch (JsonException)
            {
                return Fault("显示范围或图层格式不正确");
            }
            // Valid JSON is not enough: the polygon needs at least one ring, so an empty object or
            // an empty rings array is refused.
            if (polygon == null || polygon.rings == null || polygon.rings.Count == 0)
            {
                return Fault("显示范围格式不正确");
            }
            // Names are unique per user. A second area with the same GONGHAO and NAME is refused
            // rather than overwritten, unlike the saved conditions below.
            if (Query("select ID from CIV_MAPSHOWAREA where GONGHAO=@gonghao and NAME=@name", P("@gonghao", gonghao), P("@name", name)).Rows.Count > 0)
            {
                return Fault("该名称的显示范围已存在");
            }
            // AREA and LAYERS hold the re-serialized objects, not the raw input. Only members
            // known to Polygon and MapShowAreaLayer are kept, so GetMapShowAreaList can read them
            // back with the same types.
            Execute("insert into CIV_MAPSHOWAREA(NAME,GONGHAO,AREA,LAYERS,CREATETIME) values (@name,@gonghao,@area,@layers,@time)",
                P("@name", name), P("@gonghao", gonghao), P("@area", JsonConvert.SerializeObject(polygon)), P("@layers", JsonConvert.SerializeObject(layerList)), P("@time", Now()));
            return Success("添加成功");
        }

        public Message AddMapShowAreaPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return AddMapShowArea(form["name"], form["gonghao"], form["area"], form["layers"]);
        }

        public Message GetMapShowAreaList(string gonghao)
        {
            if (string.IsNullOrWhiteSpace(gonghao))
            {
                return Fault("工号不能为空");
            }
            // Each stored AREA and LAYERS value is parsed back into objects, so the client
            // receives structured JSON rather than nested strings.
            var areas = Query("select * from CIV_MAPSHOWAREA where GONGHAO=@gonghao order by ID", P("@gonghao", gonghao)).Rows.Cast<DataRow>()
                .Select(row => new MapShowArea
                {
                    name = DBTool.ToString(row["NAME"]),
                    gonghao = DBTool.ToString(row["GONGHAO"]),
                    area = JsonConvert.DeserializeObject<Polygon>(DBTool.ToString(row["AREA"])),
                    layers = JsonConvert.DeserializeObject<List<MapShowAreaLayer>>(DBTool.ToString(row["LAYERS"]))
                });
            return Json(areas);
        }

        public Message GetMapShowAreaListPost(Stream requestStream)
        {
            return GetMapShowAreaList(ReadForm(requestStream)["gonghao"]);
        }

        public Message RemoveMapShowArea(string gonghao, string name)
        {
            // The deleted row count decides the reply; 0 means no area with this user and name
            // existed.
            return Execute("delete from CIV_MAPSHOWAREA where GONGHAO=@gonghao and NAME=@name", P("@gonghao", gonghao), P("@name", name)) > 0
                ? Success("删除成功") : Fault("显示范围不存在");
        }

        public Message RemoveMapShowAreaPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return RemoveMapShowArea(form["gonghao"], form["name"]);
        }

        #endregion

        #region 滚动信息

        /// <summary>
        /// 某一端（client 为空时各端）当前要滚动显示的信息：开始时间已到、结束时间未到的，按顺序号
        /// </summary>
        public Message GetRollingDisplay(string client)
        {
            // One timestamp is taken up front and used for both bounds, so start and end are
            // checked against the same moment.
            string now = Now();
            // A null STARTTIME or ENDTIME leaves that side open. A row with no end stays visible
            // once started, and a row with neither bound is always shown.
            string sql = "select * from CIV_ROLLINGDISPLAY where (STARTTIME is null or STARTTIME <= @now) and (ENDTIME is null or ENDTIME >= @now)";
            // Without a client, the messages of every client are returned; the @client parameter
            // is still supplied but not referenced.
            if (!string.IsNullOrWhiteSpace(client))
            {
                sql += " and CLIENT=@client";
            }
            // ORDERID sets the display order, and ID breaks ties between equal order numbers.
            var items = Query(sql + " order by ORDERID, ID", P("@now", now), P("@client", client)).Rows.Cast<DataRow>()
                .Select(row => new
                {
                    id = DBTool.ToInt(row["ID"]),
                    client = DBTool.ToString(row["CLIENT"]),
                    content = DBTool.ToString(row["CONTENT"]),
                    startTime = DBTool.ToDateString(row["STARTTIME"]),
                    endTime = DBTool.ToDateString(row["ENDTIME"])
                });
            return Json(items);
        }

        #endregion

        #region 查询表达式

        public Message GetSqlConditionData(string gonghao)
        {
            if (string.IsNullOrWhiteSpace(gonghao))
            {
                return Fault("工号不能为空");
            }
            // Each save refreshes CREATETIME, so ordering by it moves a re-saved expression to the
            // end of the list.
            var list = Query("select * from CIV_SQLCONDITION where GONGHAO=@gonghao order by CREATETIME", P("@gonghao", gonghao)).Rows.Cast<DataRow>()
                .Select(row => new SqlConditionData
                {
                    name = DBTool.ToString(row["NAME"]),
                    condition = DBTool.ToString(row["CONDITION"]),
                    createtime = DBTool.ToDouble(row["CREATETIME"])
                });
            return Json(list);
        }

        public Message GetSqlConditionDataPost(Stream requestStream)
        {
            return GetSqlConditionData(ReadForm(requestStream)["gonghao"]);
        }

        /// <summary>
        /// 保存（同名的覆盖）
        /// </summary>
        public Message SaveSqlConditionData(string gonghao, string name, string condition)
        {
            if (string.IsNullOrWhiteSpace(gonghao) || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(condition))
            {
                return Fault("工号、名称和条件不能为空");
            }
            double time = Utils.ToMilliseconds1970(DateTime.Now);
            // Upsert: the update overwrites an existing entry with this user and name, and a new
            // row is inserted only when it affects 0 rows. The first save of a name updates 0 rows
            // and inserts; a second save updates 1 row and stops there.
            if (Execute("update CIV_SQLCONDITION set CONDITION=@condition, CREATETIME=@time where GONGHAO=@gonghao and NAME=@name",
                P("@condition", condition), P("@time", time), P("@gonghao", gonghao), P("@name", name)) == 0)
            {
                Execute("insert into CIV_SQLCONDITION(GONGHAO,NAME,CONDITION,CREATETIME) values (@gonghao,@name,@condition,@time)",
                    P("@gonghao", gonghao), P("@name", name), P("@condition", condition), P("@time", time));
            }
            return Success("保存成功");
        }

        public Message SaveSqlConditionDataPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return SaveSqlConditionData(form["gonghao"], form["name"], form["condition"]);
        }

        public Message DelSqlConditionData(string gonghao, string name)
        {
            // Returns a fault when no expression with this user and name existed.
            return Execute("delete from CIV_SQLCONDITION where GONGHAO=@gonghao and NAME=@name", P("@gonghao", gonghao), P("@name", name)) > 0
                ? Success("删除成功") : Fault("查询表达式不存在");
        }

        public Message DelSqlConditionDataPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return DelSqlConditionData(form["gonghao"], form["name"]);
        }

        #endregion

        #region 统计分析条件

        public Message GetStatisticsConditionData(string gonghao)
        {
            if (string.IsNullOrWhiteSpace(gonghao))
            {
                return Fault("工号不能为空");
            }
            // Same ordering rule as the query expressions: the most recently saved entry comes
            // last.
            var list = Query("select * from CIV_STATISTICSCONDITION where GONGHAO=@gonghao order by CREATETIME", P("@gonghao", gonghao)).Rows.Cast<DataRow>()
                .Select(row => new StatisticsConditionData
                {
                    name = DBTool.ToString(row["NAME"]),
                    layerName = DBTool.ToString(row["LAYERNAME"]),
                    condition = DBTool.ToString(row["CONDITION"]),
                    outStatistics = DBTool.ToString(row["OUTSTATISTICS"]),
                    groupByFieldsForStatistics = DBTool.ToString(row["GROUPBYFIELDS"]),
                    geometry = DBTool.ToString(row["GEOMETRY"]),
                    geometryType = DBTool.ToString(row["GEOMETRYTYPE"]),
                    createtime = DBTool.ToDouble(row["CREATETIME"])
                });
            return Json(list);
        }

        public Message GetStatisticsConditionDataPost(Stream requestStream)
        {
            return GetStatisticsConditionData(ReadForm(requestStream)["gonghao"]);
        }

        /// <summary>
        /// 保存（同名的覆盖）；统计的图层和统计字段不能为空
        /// </summary>
        public Message SaveStatisticsConditionData(string gonghao, string name, string layerName, string condition, string outStatistics, string groupByFieldsForStatistics, string geometry, string geometryType)
        {
            // Condition, group-by fields and geometry may be empty; only user, name, layer and
            // output statistics are required.
            if (string.IsNullOrWhiteSpace(gonghao) || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(layerName) || string.IsNullOrWhiteSpace(outStatistics))
            {
                return Fault("工号、名称、图层和统计字段不能为空");
            }
            // One parameter set feeds both the update and the insert, so both write identical
            // values, including a single timestamp.
            var parameters = new[]
            {
                P("@gonghao", gonghao), P("@name", name), P("@layerName", layerName), P("@condition", condition), P("@outStatistics", outStatistics),
                P("@groupBy", groupByFieldsForStatistics), P("@geometry", geometry), P("@geometryType", geometryType), P("@time", Utils.ToMilliseconds1970(DateTime.Now))
            };
            if (Execute(@"update CIV_STATISTICSCONDITION set LAYERNAME=@layerName, CONDITION=@condition, OUTSTATISTICS=@outStatistics, GROUPBYFIELDS=@groupBy,
                          GEOMETRY=@geometry, GEOMETRYTYPE=@geometryType, CREATETIME=@time where GONGHAO=@gonghao and NAME=@name", parameters) == 0)
            {
                // The insert receives new parameter objects copied by name and value, rather than
                // the instances the update command already used.
                Execute(@"insert into CIV_STATISTICSCONDITION(GONGHAO,NAME,LAYERNAME,CONDITION,OUTSTATISTICS,GROUPBYFIELDS,GEOMETRY,GEOMETRYTYPE,CREATETIME)
                          values (@gonghao,@name,@layerName,@condition,@outStatistics,@groupBy,@geometry,@geometryType,@time)",
                    parameters.Select(p => P(p.ParameterName, p.Value)).ToArray());
            }
            return Success("保存成功");
        }

        public Message SaveStatisticsConditionDataPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // The form key groupByFieldsForStatistics feeds the GROUPBYFIELDS column, matching the
            // property name that GetStatisticsConditionData returns.
            return SaveStatisticsConditionData(form["gonghao"], form["name"], form["layerName"], form["condition"], form["outStatistics"],
                form["groupByFieldsForStatistics"], form["geometry"], form["geometryType"]);
        }

        public Message DelStatisticsConditionData(string gonghao, string name)
        {
            // Returns a fault when no statistics condition with this user and name existed.
            return Execute("delete from CIV_STATISTICSCONDITION where GONGHAO=@gonghao and NAME=@name", P("@gonghao", gonghao), P("@name", name)) > 0
                ? Success("删除成功") : Fault("统计分析条件不存在");
        }

        public Message DelStatisticsConditionDataPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return DelStatisticsConditionData(form["gonghao"], form["name"]);
        }

        #endregion
    }
}
