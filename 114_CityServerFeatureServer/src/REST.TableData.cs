/*
 * Serves one published database table as a layer over REST. Every endpoint first resolves the
 * table's CivTableDataLayerOper through TableLayer. It then hands its work as a delegate to Answer
 * and returns the Message that Answer gives back. Each POST twin reads its form values with
 * PostParams and forwards them to the GET method, so all checks live in one place. Where text must
 * pass DBTool.ProcessSqlStr before it reaches the operator. Object id lists are parsed to longs
 * and joined again, so the generated in-lists hold only integers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServer10;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.FeatureServer
{
    /// <summary>
    /// 表格数据服务（CivTableData）：ConfCenter 中 MapServers/&lt;服务名&gt;.table 所指的数据库表（062 发布），由
    /// CivTableDataLayerOper 读取。
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Builds a new operator for each request. A null layerInfo means the name has no table
        /// behind it, and the request fails with HTTP 404. Callers run this outside their Answer
        /// delegate, so the 404 is thrown before Answer runs.
        /// </summary>
        private static CivTableDataLayerOper TableLayer(string mapServerName)
        {
            CivTableDataLayerOper oper = new CivTableDataLayerOper(mapServerName);
            if (oper.layerInfo == null)
            {
                throw new WebFaultException(HttpStatusCode.NotFound);
            }
            return oper;
        }

        public LayerDetails GetLayerDetails(string mapServerName)
        {
            // The layer id is always 0, and the object id field also serves as the display field.
            CivTableDataLayerInfo info = TableLayer(mapServerName).layerInfo;
            return new LayerDetails()
            {
                id = 0,
                name = info.name,
                geometryType = info.geometryType,
                displayField = info.objectIdFieldName,
                fields = info.fields,
                supportsStatistics = true
            };
        }

        public LayerDetails GetLayerDetailsPost(string mapServerName, Stream requestStream)
        {
            // The request body is not read, so the result is the same as for the GET form.
            return GetLayerDetails(mapServerName);
        }

        /// <summary>
        /// 按条件（encryption为1时为Base64编码）、范围或OID查询：OID（returnIdsOnly）、个数（returnCountOnly）或要素
        /// </summary>
        public Message Query(string mapServerName, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string returnGeometryOnly, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                // With encryption "1", the where text is read as Base64 of UTF-8 bytes and then
                // URL-decoded, in that order. Text that is not valid Base64 throws FormatException
                // inside Answer.
                if ("1" == encryption && !string.IsNullOrEmpty(where))
                {
                    where = HttpUtility.UrlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(where)));
                }
                // The check runs on the decoded text, so it has to come after the decoding step.
                // An empty where is checked too.
                if (!DBTool.ProcessSqlStr(where, ""))
                {
                    throw new Exception("查询条件不合法");
                }
                if (!string.IsNullOrEmpty(objectIds))
                {
                    // Every comma-separated token must parse as a long, so an empty token as in
                    // "1,,2" throws here. Example: where "a=1" and objectIds "3, 5" give "(a=1)
                    // and <oid field> in (3,5)". The brackets keep an "or" inside where from
                    // escaping the id filter.
                    List<long> ids = objectIds.Split(',').Select(s => long.Parse(s.Trim())).ToList();
                    where = (string.IsNullOrEmpty(where) ? "" : "(" + where + ") and ") + oper.layerInfo.objectIdFieldName + " in (" + string.Join(",", ids) + ")";
                }
                // Without geometryType the JSON is read as civGeometryEnvelope. Without geometry
                // there is no spatial filter, because null is passed on.
                Geometry geo = string.IsNullOrEmpty(geometry) ? null : GISServerK9ClientUtils.GetGeometryFromJSON(geometry, string.IsNullOrEmpty(geometryType) ? "civGeometryEnvelope" : geometryType);
                // Both flags use the same id query. When both are "true", returnCountOnly wins and
                // only the length of the id list is returned.
                if ("true" == returnIdsOnly || "true" == returnCountOnly)
                {
                    List<long> ids = oper.QueryIds(geo, where);
                    if ("true" == returnCountOnly)
                    {
                        return new { count = ids.Count };
                    }
                    return new { objectIdFieldName = oper.layerInfo.objectIdFieldName, objectIds = ids };
                }
                FeatureSet featureSet = oper.Query(geo, where, outFields);
                // Geometries are cleared after the query, so the operator still loads them. Only
                // the exact text "false" triggers this.
                if ("false" == returnGeometry)
                {
                    featureSet.features.ForEach(f => f.geometry = null);
                }
                return featureSet;
            });
        }

        public Message QueryPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return Query(mapServerName, p["text"], p["geometry"], p["geometryType"], p["inSR"], p["spatialRel"], p["relationParam"], p["where"], p["objectIds"], p["time"], p["outFields"],
                p["returnGeometry"], p["returnGeometryOnly"], p["maxAllowableOffset"], p["geometryPrecision"], p["outSR"], p["returnIdsOnly"], p["returnCountOnly"], p["orderByFields"],
                p["outStatistics"], p["groupByFieldsForStatistics"], p["subsectionFieldsForStatistics"], p["returnZ"], p["returnM"], p["gdbVersion"], p["returnDistinctValues"], p["encryption"]);
        }

        public Message QueryFieldValues(string mapServerName, string fieldName)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                // Names are compared with ordinal ==, so fieldName must match a layer field name
                // exactly, including case.
                if (!oper.layerInfo.fields.Any(f => f.name == fieldName))
                {
                    throw new Exception("字段不存在：" + fieldName);
                }
                return oper.GetDataFldValues(fieldName);
            });
        }

        public Message QueryGeometry(string mapServerName, string geometry, string where)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                // Unlike Query, where is never Base64-decoded here, and the geometry is read by
                // Geometry.fromJSON without a type hint.
                if (!DBTool.ProcessSqlStr(where, ""))
                {
                    throw new Exception("查询条件不合法");
                }
                return oper.QueryGeometry(string.IsNullOrEmpty(geometry) ? null : Geometry.fromJSON(geometry), where);
            });
        }

        public Message QueryGeometryPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return QueryGeometry(mapServerName, p["geometry"], p["where"]);
        }

        public Message GetMediaFileList(string mapServerName, string objectId)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                long oid;
                // long.TryParse accepts surrounding spaces and leading zeros, and the operator
                // receives the normalized number. For example, " 007" is passed on as "7".
                if (!long.TryParse(objectId, out oid))
                {
                    throw new Exception("OID无效：" + objectId);
                }
                return oper.GetMediaFileList(oid.ToString());
            });
        }

        public Message GetMediaFileListPost(string mapServerName, Stream requestStream)
        {
            return GetMediaFileList(mapServerName, PostParams(requestStream)["objectId"]);
        }

        /// <summary>
        /// 把OID为objectIds的记录导出为Excel（列为字段别名）：其下载地址
        /// </summary>
        public Message ExportTableDataByIds(string mapServerName, string objectIds)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                FeatureSet featureSet = ByIds(oper, objectIds);
                DataTable dt = new DataTable(oper.layerInfo.name);
                foreach (Field field in oper.layerInfo.fields)
                {
                    // Each column header is the field alias when there is one, otherwise the field
                    // name. Two fields with the same header make Columns.Add throw
                    // DuplicateNameException.
                    dt.Columns.Add(string.IsNullOrEmpty(field.alias) ? field.name : field.alias);
                }
                foreach (Feature feature in featureSet.features)
                {
                    // Cells follow the order of layerInfo.fields, which is the order the columns
                    // were added in, so every value lands under its own header.
                    dt.Rows.Add(oper.layerInfo.fields.Select(f => feature.attributes[f.name]).ToArray());
                }
                string statusCode, errMsg;
                string url = Robot.ExportOper.Export2Excel(dt, oper.layerInfo.name, out statusCode, out errMsg);
                // Any status other than "0000" turns the export's errMsg into an exception, which
                // goes to Answer.
                if (statusCode != "0000")
                {
                    throw new Exception(errMsg);
                }
                return new { success = true, url = url };
            });
        }

        public Message ExportTableDataByIdsPost(string mapServerName, Stream requestStream)
        {
            return ExportTableDataByIds(mapServerName, PostParams(requestStream)["objectIds"]);
        }

        /// <summary>
        /// OID为objectIds的记录的个数与各数值字段之和
        /// </summary>
        public Message GetStatisInfoByIds(string mapServerName, string objectIds)
        {
            CivTableDataLayerOper oper = TableLayer(mapServerName);
            return Answer(() =>
            {
                FeatureSet featureSet = ByIds(oper, objectIds);
                Dictionary<string, double> sums = oper.layerInfo.fields
                    .Where(f => f.type == Field.TYPE_DOUBLE || f.type == Field.TYPE_INTEGER || f.type == Field.TYPE_SINGLE || f.type == Field.TYPE_SMALL_INTEGER)
                    .ToDictionary(f => f.name, f => featureSet.features.Sum(ft => Convert.ToDouble(ft.attributes[f.name])));
                return new { count = featureSet.features.Count, sums = sums };
            });
        }

        public Message GetStatisInfoByIdsPost(string mapServerName, Stream requestStream)
        {
            return GetStatisInfoByIds(mapServerName, PostParams(requestStream)["objectIds"]);
        }

        private static FeatureSet ByIds(CivTableDataLayerOper oper, string objectIds)
        {
            // Null becomes empty text and empty tokens are dropped, so "1,,2" yields 1 and 2. This
            // differs from Query, which throws on "1,,2". A list with no ids at all is rejected
            // before any query runs.
            List<long> ids = (objectIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => long.Parse(s.Trim())).ToList();
            if (ids.Count == 0)
            {
                throw new Exception("没有指定记录");
            }
            return oper.QueryByIds(string.Join(",", ids));
        }
    }
}
