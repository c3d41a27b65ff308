/*
 * Keeps a SQL Server audit table of geometry-error reports and attribute edits, and serves
 * reports, two-stage review, picture links, history, Excel export and per-station statistics. Each
 * public method builds a column dictionary or a Filter, and passes it to the Insert, Update or
 * Rows helpers against the table name from Table. A record moves through the states in the
 * constants. It starts as 未审核_初审 when a first reviewer is named, otherwise 未审核, and the final
 * audit moves it on from 未审核. Most Message-returning methods run their body through Answer, so a
 * thrown exception becomes a JSON fault reply instead of escaping.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 地理数据审核：上报的几何错误（几何类型、范围、描述、事件类型与来源、地址、电话、涉及的图层与要素，待审核；有初审人的先待初审）
    /// 与属性编辑，记在审核表（表名前缀 tablePrefix 加 ATTR_AUDIT，不填即 120 的 ATTR_AUDIT）；初审、审核（改后的几何与审核后的文件）、
    /// 审核前后与审核中的图片地址；审核历史与其导出、各站点的统计。属性编辑的审核与几何错误的附件由要素服务（114）办理。
    /// </summary>
    public class AuditAttrOper
    {
        /// <summary>
        /// Initial state when a first reviewer (初审人) is given; the first review then moves the
        /// record to Wait.
        /// </summary>
        private const string WaitFirst = "未审核_初审";
        /// <summary>
        /// Initial state with no first reviewer, and the only state AuditUpdateGraph accepts.
        /// </summary>
        private const string Wait = "未审核";
        /// <summary>
        /// Default final state; the statistics count only this exact value as audited.
        /// </summary>
        private const string Audited = "已审核";
        /// <summary>
        /// Value stored in 操作 for geometry reports; it tells them apart from attribute edits in the
        /// same table.
        /// </summary>
        private const string GeometryError = "几何错误";

        private static Message Json(object result)
        {
            // Serializes with Json.NET and sends the result as a UTF-8 JSON text reply of the
            // current WCF web operation.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        private static Message Answer(Func<object> job)
        {
            // Only the job runs inside the try; serializing the result happens after the catch.
            object result;
            try
            {
                result = job();
            }
            catch (Exception ex)
            {
                // Any exception from the job, including database errors rethrown by the helpers
                // and bad dates or numbers, is turned into a fault body built from its message.
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(ex.Message), "application/json; charset=utf-8");
            }
            return Json(result);
        }

        /// <summary>
        /// 审核表：前缀只许字母、数字与下划线
        /// </summary>
        private static string Table(string tablePrefix)
        {
            // The prefix is concatenated into SQL text, so anything beyond letters, digits and
            // underscore is rejected before a query is built.
            if (!string.IsNullOrEmpty(tablePrefix) && !Regex.IsMatch(tablePrefix, "^[A-Za-z0-9_]+$"))
            {
                throw new Exception("表名前缀无效：" + tablePrefix);
            }
            // Null or empty prefix gives the bare name: "GS_" becomes GS_ATTR_AUDIT and "" becomes
            // ATTR_AUDIT.
            return (tablePrefix ?? "") + "ATTR_AUDIT";
        }

        private static DataTable Rows(string sql, List<SqlParameter> pars)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, pars.ToArray(), out err);
            // The helper reports failure through err instead of throwing; a null table with an
            // empty err still throws here, with an empty message.
            if (!string.IsNullOrEmpty(err) || dt == null)
            {
                throw new Exception(err);
            }
            return dt;
        }

        private static int Insert(string table, Dictionary<string, object> values)
        {
            // Parameters are named by position in the dictionary; null values become DBNull so the
            // column is written as SQL NULL.
            List<SqlParameter> pars = values.Select((v, i) => new SqlParameter("@p" + i, v.Value ?? (object)DBNull.Value)).ToList();
            string err;
            // Keys become column names in the same order as their parameters. For example, {A, B}
            // gives "insert into T (A, B, 提交时间) values (@p0, @p1, getdate()); select
            // SCOPE_IDENTITY()". The submit time is always set by the database, and the scalar
            // result is the new identity.
            object id = DataBaseHelper.ExecuteScalar("insert into " + table + " (" + string.Join(", ", values.Keys) + ", 提交时间) values (" + string.Join(", ", pars.Select(p => p.ParameterName)) +
                ", getdate()); select SCOPE_IDENTITY()", pars.ToArray(), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return DBTool.ToInt(id);
        }

        private static void Update(string table, int id, Dictionary<string, object> values)
        {
            List<SqlParameter> pars = values.Select((v, i) => new SqlParameter("@p" + i, v.Value ?? (object)DBNull.Value)).ToList();
            pars.Add(new SqlParameter("@id", id));
            string err;
            // For keys A and B this builds "update T set A = @p0, B = @p1 where ID = @id", so only
            // the given columns change.
            DataBaseHelper.ExecuteNonQuery("update " + table + " set " + string.Join(", ", values.Keys.Select((k, i) => k + " = @p" + i)) + " where ID = @id", pars.ToArray(), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
        }

        private static DataRow Record(string table, string id, params string[] states)
        {
            // The id string is converted with DBTool.ToInt before the lookup, and every column is
            // read so callers can inspect the row.
            DataTable dt = Rows("select * from " + table + " where ID = @id", new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(id)) });
            if (dt.Rows.Count == 0)
            {
                throw new Exception("记录不存在：" + id);
            }
            // With no states given, any state passes. Otherwise the record's 审核状态 must equal one
            // of them exactly, and the error lists them joined with 、.
            if (states.Length > 0 && !states.Contains(dt.Rows[0]["审核状态"].ToString()))
            {
                throw new Exception("该记录不在" + string.Join("、", states) + "状态");
            }
            return dt.Rows[0];
        }

        /// <summary>
        /// 查询条件：等于、时间段、某一天
        /// </summary>
        private class Filter
        {
            /// <summary>
            /// Clauses may also be added directly as raw text without a parameter, so the clause
            /// count can exceed the parameter count.
            /// </summary>
            public readonly List<string> Clauses = new List<string>();
            public readonly List<SqlParameter> Pars = new List<SqlParameter>();

            public void Add(string clause, object value)
            {
                // Names come from the parameter count, not the clause count, so raw clauses never
                // cause a name clash. The first Add gets @p0 and the second gets @p1.
                string name = "@p" + Pars.Count;
                Pars.Add(new SqlParameter(name, value));
                // The clause is a format string whose {0} is replaced by the parameter name, for
                // example "地址 like {0}" becomes "地址 like @p0".
                Clauses.Add(string.Format(clause, name));
            }

            public void Equal(string column, string value)
            {
                // Empty or null values add nothing, so every filter argument is optional.
                if (!string.IsNullOrEmpty(value))
                {
                    Add(column + " = {0}", value);
                }
            }

            public void Between(string column, string start, string end)
            {
                if (!string.IsNullOrEmpty(start))
                {
                    // Both ends are inclusive and parsed with Convert.ToDateTime; unparsable text
                    // throws a FormatException.
                    Add(column + " >= {0}", Convert.ToDateTime(start));
                }
                if (!string.IsNullOrEmpty(end))
                {
                    Add(column + " <= {0}", Convert.ToDateTime(end));
                }
            }

            public void Day(string column, string day)
            {
                if (!string.IsNullOrEmpty(day))
                {
                    // Matches a whole calendar day as a half-open range, from midnight of that day
                    // up to but not including midnight of the next. Any time part of the input is
                    // dropped.
                    DateTime date = Convert.ToDateTime(day).Date;
                    Add(column + " >= {0}", date);
                    Add(column + " < {0}", date.AddDays(1));
                }
            }

            public string Where()
            {
                // Returns an empty string when no clause was added, so callers can always append
                // it right after the table name.
                return Clauses.Count == 0 ? "" : " where " + string.Join(" and ", Clauses);
            }
        }

        private static string Time(object value)
        {
            // SQL NULL becomes an empty string; other values get a fixed 24-hour format.
            return value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        #region 几何错误

        public Message ReportGeometryErrorByAudit(string mapServerName, string reporter, string auditor, string jhxx, string jhfw,
           string errorDescription, string operAliasName, string chushen, string reporterStation, string eventType,
           string eventSource, string address, string contactNumber, string reporterDepart, string layerIds,
           string objectIds, string reporterName, string auditorName, string tablePrefix, string handleStation)
        {
            // Runs inside Answer, so a missing range or a database error comes back as a fault
            // reply.
            return Answer(() =>
            {
                if (string.IsNullOrEmpty(jhfw))
                {
                    throw new Exception("几何范围不能为空");
                }
                // The state depends only on whether a first reviewer is given. 提交时间 is filled by
                // Insert, and the returned id is the new identity.
                int id = Insert(Table(tablePrefix), new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["操作"] = GeometryError, ["几何类型"] = jhxx, ["几何范围"] = jhfw, ["描述"] = errorDescription, ["提交人"] = reporter,
                    ["审核人"] = auditor, ["操作别名"] = operAliasName, ["初审人"] = chushen, ["提交站点"] = reporterStation, ["事件类型"] = eventType, ["事件来源"] = eventSource,
                    ["地址"] = address, ["联系电话"] = contactNumber, ["提交部门"] = reporterDepart, ["图层IDs"] = layerIds, ["设备IDs"] = objectIds, ["提交人姓名"] = reporterName,
                    ["审核人姓名"] = auditorName, ["处理站点"] = handleStation, ["审核状态"] = string.IsNullOrEmpty(chushen) ? Wait : WaitFirst
                });
                return new { success = true, msg = "上报成功", id = id };
            });
        }

        public Message ReportGeometryErrorByAuditPost(string mapServerName, Stream requestStream)
        {
            // The body is read as UTF-8 form-encoded text. Missing keys give null, and those
            // columns are then written as NULL.
            NameValueCollection p;
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                p = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            return ReportGeometryErrorByAudit(mapServerName, p["reporter"], p["auditor"], p["jhxx"], p["jhfw"], p["errorDescription"], p["operAliasName"], p["chushen"], p["reporterStation"],
                p["eventType"], p["eventSource"], p["address"], p["contactNumber"], p["reporterDepart"], p["layerIds"], p["objectIds"], p["reporterName"], p["auditorName"], p["tablePrefix"], p["handleStation"]);
        }

        public Message UploadGeometryErrorAttachment(string mapServerName, string id, Stream stream)
        {
            // Attachment storage and lookup are done entirely by FeatureServer.REST; this class
            // adds no checks of its own.
            return new FeatureServer.REST().UploadGeometryErrorAttachmentPost(mapServerName, id, stream);
        }

        public Message GetGeometryErrorAttachmentList(string mapServerName, string id)
        {
            return new FeatureServer.REST().GetGeometryErrorAttachmentList(mapServerName, id);
        }

        public Stream GetAttachmentDetail(string mapServerName, string id, string fileName)
        {
            return new FeatureServer.REST().GetAttachmentDetail(mapServerName, id, fileName);
        }

        private static AuditDataAttr Data(DataRow r)
        {
            // Optional columns read through v give "" when the table lacks them. ID, 图层ID, 设备标识
            // and 提交时间 are read directly, so those columns must exist.
            Func<string, string> v = c => r.Table.Columns.Contains(c) ? r[c].ToString() : "";
            return new AuditDataAttr
            {
                id = DBTool.ToInt(r["ID"]), layerName = v("图层标识"), layerId = DBTool.ToInt(r["图层ID"]), objectId = DBTool.ToInt(r["设备标识"]), code = v("部门简写"), operName = v("操作"),
                fieldNames = v("属性字段"), oldValues = v("原值"), newValues = v("新值"), reporter = v("提交人"), reportTime = Time(r["提交时间"]), auditState = v("审核状态"), jhlx = v("几何类型"),
                jhfw = v("几何范围"), errorDescription = v("描述"), operAliasName = v("操作别名"), reporterDepart = v("提交部门"), eventType = v("事件类型"), eventSource = v("事件来源"),
                contactNumber = v("联系电话"), address = v("地址"), caseno = v("CASENO"), layerIds = v("图层IDs"), objectIds = v("设备IDs"), auditBeforeFileUrl = v("审核前文件"),
                errorFileUrl = v("审核中文件"), auditAfterFileUrl = v("审核后文件"), opinion = v("审核信息"), gj = v("改后几何"), xy = v("坐标"), gisName = v("服务名"), bh = v("编号")
            };
        }

        /// <summary>
        /// 待审核（或所给状态 eventstate）的几何错误
        /// </summary>
        public List<AuditDataAttr> GetUpdateGraphForAudit(string mapServerName, string auditor, string reporter, string starttime, string endtime,
            string operAliasName, string reporterDepart, string reporttime, string layerName, string chushen, string eventstate, string eventType, string tablePrefix)
        {
            // Not wrapped in Answer and returns a list, so parse and database exceptions reach the
            // caller directly.
            Filter filter = new Filter();
            filter.Equal("服务名", mapServerName);
            filter.Add("操作 = {0}", GeometryError);
            // With no state given, the list holds records waiting for either review. With a state
            // given, the raw clause is skipped and the Equal below applies instead.
            if (string.IsNullOrEmpty(eventstate))
            {
                filter.Clauses.Add("审核状态 in ('" + Wait + "','" + WaitFirst + "')");
            }
            filter.Equal("审核状态", eventstate);
            filter.Equal("审核人", auditor);
            filter.Equal("提交人", reporter);
            filter.Equal("操作别名", operAliasName);
            filter.Equal("提交部门", reporterDepart);
            filter.Equal("图层标识", layerName);
            filter.Equal("初审人", chushen);
            filter.Equal("事件类型", eventType);
            filter.Between("提交时间", starttime, endtime);
            filter.Day("提交时间", reporttime);
            // Newest submissions come first, and ID breaks ties between rows with the same time.
            return Rows("select * from " + Table(tablePrefix) + filter.Where() + " order by 提交时间 desc, ID desc", filter.Pars).Rows.Cast<DataRow>().Select(Data).ToList();
        }

        /// <summary>
        /// 审核几何错误（待审核的）：审核状态（不填即已审核）、意见、改后的几何与审核后的文件
        /// </summary>
        public Message AuditUpdateGraph(string mapServerName, string id, string opinion, string auditState, string gj, string auditAfterFileUrl, string tablePrefix)
        {
            return Answer(() =>
            {
                // The state check must come first, so a record still waiting for first review, or
                // already audited, is refused before anything is written.
                string table = Table(tablePrefix);
                Record(table, id, Wait);
                // 审核时间 is taken from the web server's local clock, not the database clock. An
                // explicit auditState replaces the default, and any such value is then counted in
                // neither audited nor waiting in the statistics.
                Update(table, DBTool.ToInt(id), new Dictionary<string, object>
                {
                    ["审核状态"] = string.IsNullOrEmpty(auditState) ? Audited : auditState, ["审核信息"] = opinion, ["审核时间"] = DateTime.Now, ["改后几何"] = gj, ["审核后文件"] = auditAfterFileUrl
                });
                return new { success = true, msg = "审核成功" };
            });
        }

        /// <summary>
        /// 初审（待初审的）：通过即交审核人（审核状态不填即未审核）
        /// </summary>
        public Message AuditUpdateGraph_chushen(string mapServerName, string id, string opinion, string auditState, string tablePrefix)
        {
            return Answer(() =>
            {
                // Only records in 未审核_初审 pass. Passing with no state hands the record to the final
                // audit as 未审核.
                string table = Table(tablePrefix);
                Record(table, id, WaitFirst);
                // 审核时间 is not set here. The first-review opinion goes into the same 审核信息 column
                // that the final audit later overwrites.
                Update(table, DBTool.ToInt(id), new Dictionary<string, object> { ["审核状态"] = string.IsNullOrEmpty(auditState) ? Wait : auditState, ["审核信息"] = opinion });
                return new { success = true, msg = "初审成功" };
            });
        }

        /// <summary>
        /// 记下审核前、审核后与审核中（错误）的图片地址（不填的不改）
        /// </summary>
        public Message sendPic(string mapServerName, string id, string auditBeforeFileUrl, string auditAfterFileUrl, string errorFileUrl, string tablePrefix)
        {
            return Answer(() =>
            {
                string table = Table(tablePrefix);
                // Called without states, so pictures can be attached in any state, but the record
                // must exist.
                Record(table, id);
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (var file in new[] { Tuple.Create("审核前文件", auditBeforeFileUrl), Tuple.Create("审核后文件", auditAfterFileUrl), Tuple.Create("审核中文件", errorFileUrl) })
                {
                    // Empty URLs are skipped so they don't clear a link stored earlier.
                    if (!string.IsNullOrEmpty(file.Item2))
                    {
                        values[file.Item1] = file.Item2;
                    }
                }
                // An update with no columns would produce invalid SQL, so a call with no URL at
                // all is refused.
                if (values.Count == 0)
                {
                    throw new Exception("没有图片地址");
                }
                Update(table, DBTool.ToInt(id), values);
                return new { success = true, msg = "保存成功" };
            });
        }

        /// <summary>
        /// 面状区域（rings）的四至，无区域时为点 xy（x,y）的
        /// </summary>
        public Message GetAreaRespon(string mapServerName, string rings, string xy)
        {
            return Answer(() =>
            {
                List<double[]> points = new List<double[]>();
                if (!string.IsNullOrWhiteSpace(rings))
                {
                    JToken parsed = JToken.Parse(rings);
                    // Accepts either an object with a "rings" property or a bare array of rings.
                    // Each ring is an array of points whose first two numbers are x and y.
                    JToken list = parsed is JObject ? parsed["rings"] : parsed;
                    // All rings are flattened into one point list. For example,
                    // [[[0,0],[2,1],[1,3]]] gives xmin 0, ymin 0, xmax 2 and ymax 3.
                    points.AddRange(list.SelectMany(ring => ring).Select(p => new[] { (double)p[0], (double)p[1] }));
                }
                else if (!string.IsNullOrWhiteSpace(xy))
                {
                    // Used only when rings is blank. Expects "x,y" parsed with the current
                    // culture, and a single point yields a box of zero size.
                    string[] parts = xy.Split(',');
                    points.Add(new[] { Convert.ToDouble(parts[0]), Convert.ToDouble(parts[1]) });
                }
                if (points.Count == 0)
                {
                    throw new Exception("区域与坐标不能都为空");
                }
                return new { xmin = points.Min(p => p[0]), ymin = points.Min(p => p[1]), xmax = points.Max(p => p[0]), ymax = points.Max(p => p[1]) };
            });
        }
        #endregion

        #region 属性编辑

        /// <summary>
        /// 提交属性编辑，等待审核（事件来源记在其上）
        /// </summary>
        public Message UpdateAttr(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues,
         string newValues, string operName, string reporter, string auditor, string operAliasName,
         string reporterDepart, string identifier, string chushen, string reporterStation, string eventSource)
        {
            return Answer(() =>
            {
                // Field names and new values must have the same comma-separated count: "A,B" with
                // "1" fails as 2 against 1. Old values are not checked, and two empty strings pass
                // as one item each.
                if ((fieldNames ?? "").Split(',').Length != (newValues ?? "").Split(',').Length)
                {
                    throw new Exception("属性字段与属性值个数不一致");
                }
                // Attribute edits always go to the unprefixed table, ATTR_AUDIT, since there is no
                // prefix argument.
                int id = Insert(Table(""), new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["图层ID"] = DBTool.ToInt(layerId), ["设备标识"] = objectId.ToString(), ["操作"] = operName, ["属性字段"] = fieldNames, ["原值"] = oldValues,
                    ["新值"] = newValues, ["提交人"] = reporter, ["审核人"] = auditor, ["操作别名"] = operAliasName, ["提交部门"] = reporterDepart, ["部门简写"] = identifier,
                    ["初审人"] = chushen, ["提交站点"] = reporterStation, ["事件来源"] = eventSource, ["审核状态"] = string.IsNullOrEmpty(chushen) ? Wait : WaitFirst
                });
                return new { success = true, msg = "提交成功，等待审核", id = id };
            });
        }

        public Message AuditUpdateAttr(string mapServerName, string layerId, string objectId, string id, string fieldNames, string fieldValues, string opinion, string auditState)
        {
            // The decision on an attribute edit is made by FeatureServer.REST, not by the Update
            // helper here.
            return new FeatureServer.REST().AuditUpdateAtt(mapServerName, layerId, objectId, id, fieldNames, fieldValues, opinion, auditState);
        }
        #endregion

        #region 审核历史与统计

        private static DataTable History(string mapServerName, string operators, string starttime, string endtime, string auditState, string reporter, string operAliasName,
            string reporterDepart, string audittime, string auditMan, string layerName, string station, string objectId, string eventType, string eventSource, string address,
            string contactNumber, string gj, string tablePrefix)
        {
            Filter filter = new Filter();
            filter.Equal("服务名", mapServerName);
            // History defaults to every state other than the two waiting states, so custom final
            // states are included too.
            if (string.IsNullOrEmpty(auditState))
            {
                filter.Clauses.Add("审核状态 not in ('" + Wait + "','" + WaitFirst + "')");
            }
            filter.Equal("审核状态", auditState);
            filter.Equal("操作", operators);
            filter.Equal("提交人", reporter);
            filter.Equal("操作别名", operAliasName);
            filter.Equal("提交部门", reporterDepart);
            filter.Equal("审核人", auditMan);
            filter.Equal("图层标识", layerName);
            filter.Equal("提交站点", station);
            filter.Equal("设备标识", objectId);
            filter.Equal("事件类型", eventType);
            filter.Equal("事件来源", eventSource);
            filter.Equal("联系电话", contactNumber);
            filter.Equal("改后几何", gj);
            if (!string.IsNullOrEmpty(address))
            {
                // Address is matched as a substring with like; the other text filters require
                // exact equality.
                filter.Add("地址 like {0}", "%" + address + "%");
            }
            // Submit time is filtered as an inclusive range, while audit time is filtered as a
            // single day.
            filter.Between("提交时间", starttime, endtime);
            filter.Day("审核时间", audittime);
            // Most recently audited rows come first; the 审核时间 column must exist in the table.
            return Rows("select * from " + Table(tablePrefix) + filter.Where() + " order by 审核时间 desc, ID desc", filter.Pars);
        }

        /// <summary>
        /// 审核过的记录（操作 operators：几何错误、属性修改...）
        /// </summary>
        public List<AuditHistoryData> GetAuditHistory(string mapServerName, string operators, string starttime,
            string endtime, string auditState, string reporter, string operAliasName,
            string reporterDepart, string audittime, string auditMan, string layerName, string station,
            string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix)
        {
            return History(mapServerName, operators, starttime, endtime, auditState, reporter, operAliasName, reporterDepart, audittime, auditMan, layerName, station, objectId,
                eventType, eventSource, address, contactNumber, gj, tablePrefix).Rows.Cast<DataRow>().Select(r =>
                {
                    // Reuses Data for the shared fields, then adds the audit time, the auditor,
                    // the layer id as text and the optional 原编号.
                    AuditDataAttr d = Data(r);
                    return new AuditHistoryData
                    {
                        id = d.id, layerName = d.layerName, layerId = r["图层ID"].ToString(), objectId = d.objectId, operName = d.operName, fieldNames = d.fieldNames, oldValues = d.oldValues,
                        newValues = d.newValues, reporter = d.reporter, reportTime = d.reportTime, auditState = d.auditState, auditTime = Time(r["审核时间"]), opinion = d.opinion, jhlx = d.jhlx,
                        jhfw = d.jhfw, errorDescription = d.errorDescription, operAliasName = d.operAliasName, auditor = r["审核人"].ToString(), reporterDepart = d.reporterDepart,
                        identifier = d.code, eventType = d.eventType, eventSource = d.eventSource, contactNumber = d.contactNumber, address = d.address, caseno = d.caseno,
                        auditBeforeFileUrl = d.auditBeforeFileUrl, auditAfterFileUrl = d.auditAfterFileUrl, errorFileUrl = d.errorFileUrl, layerIds = d.layerIds, objectIds = d.objectIds,
                        gj = d.gj, xy = d.xy, gisName = d.gisName, bh = d.bh, originBh = r.Table.Columns.Contains("原编号") ? r["原编号"].ToString() : ""
                    };
                }).ToList();
        }

        private static object Excel(DataTable table, string name)
        {
            string statusCode, errMsg;
            // The export helper signals success with status "0000". Any other status is thrown
            // with its message, and the reply carries the URL of the produced file.
            string url = Robot.ExportOper.Export2Excel(table, name, out statusCode, out errMsg);
            if (statusCode != "0000")
            {
                throw new Exception(errMsg);
            }
            return new { success = true, url = url };
        }

        public Message ExportErrorRecordsXls(string mapServerName, string auditor, string starttime,
             string endtime, string auditState, string reporter, string operAliasName,
             string reporterDepart, string audittime, string auditMan, string layerName, string station,
             string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix)
        {
            return Answer(() =>
            {
                // An empty operation means both kinds of record are exported. auditMan wins over
                // auditor, and auditor is used only when auditMan is empty.
                DataTable all = History(mapServerName, "", starttime, endtime, auditState, reporter, operAliasName, reporterDepart, audittime,
                    string.IsNullOrEmpty(auditMan) ? auditor : auditMan, layerName, station, objectId, eventType, eventSource, address, contactNumber, gj, tablePrefix);
                DataTable table = new DataTable();
                // These fixed columns define the sheet layout, and every one must exist in the
                // audit table, or the row copy below throws.
                string[] columns = { "操作", "图层标识", "设备标识", "事件类型", "事件来源", "地址", "描述", "提交人", "提交部门", "提交站点", "提交时间", "审核人", "审核状态", "审核信息", "审核时间" };
                foreach (string c in columns)
                {
                    table.Columns.Add(c);
                }
                foreach (DataRow r in all.Rows)
                {
                    // DateTime values are formatted through Time; everything else becomes text, so
                    // NULLs show as empty cells.
                    table.Rows.Add(columns.Select(c => r[c] is DateTime ? (object)Time(r[c]) : r[c].ToString()).ToArray());
                }
                return Excel(table, "地理数据审核记录");
            });
        }

        private static DataTable Stat(string mapServerName, string starttime, string endtime, string tablePrefix, string station)
        {
            Filter filter = new Filter();
            filter.Equal("服务名", mapServerName);
            // Nothing is filtered here when station is empty, even though stations stored as NULL
            // are grouped under ''.
            filter.Equal("提交站点", station);
            filter.Between("提交时间", starttime, endtime);
            // Groups by station and event type with NULL shown as ''. 上报数 counts all rows, 已审核数
            // counts only 已审核, and 待审核数 counts both waiting states. Rows in any other state appear
            // only in the total.
            return Rows("select isnull(提交站点, '') as 站点, isnull(事件类型, '') as 事件类型, count(1) as 上报数, sum(case when 审核状态 = '" + Audited + "' then 1 else 0 end) as 已审核数, " +
                "sum(case when 审核状态 in ('" + Wait + "','" + WaitFirst + "') then 1 else 0 end) as 待审核数 from " + Table(tablePrefix) + filter.Where() +
                " group by isnull(提交站点, ''), isnull(事件类型, '') order by 站点, 事件类型", filter.Pars);
        }

        /// <summary>
        /// 各站点各类事件在时间段内的上报数、已审核数与待审核数
        /// </summary>
        public Message GetErrorStat(string mapServerName, string starttime, string endtime, string tablePrefix, string station)
        {
            // Maps each grouped row to a small object; the counts are converted with DBTool.ToInt.
            return Answer(() => Stat(mapServerName, starttime, endtime, tablePrefix, station).Rows.Cast<DataRow>().Select(r => new
            {
                station = r["站点"].ToString(), eventType = r["事件类型"].ToString(), total = DBTool.ToInt(r["上报数"]), audited = DBTool.ToInt(r["已审核数"]), waiting = DBTool.ToInt(r["待审核数"])
            }).ToList());
        }

        public Message GetErrorStatXls(string mapServerName, string starttime, string endtime, string tablePrefix, string station)
        {
            // Exports the grouped table as it is, so the sheet headers are the SQL column aliases.
            return Answer(() => Excel(Stat(mapServerName, starttime, endtime, tablePrefix, station), "地理数据审核统计"));
        }
        #endregion
    }
}
