/*
 * Stores and serves map marks in WebMapMarkTBL and their groups in WebMapMarkGroupTBL through web
 * service calls. The mark methods build SQL with Pars, which names its parameters @p0, @p1 and so
 * on in argument order. They run their work inside Done, so a thrown exception comes back to the
 * client as a fault JSON message. Each Post variant reads a form-encoded body with Form and passes
 * it to the query-string version, so both routes share the same checks. The group methods return
 * Status objects instead, with "0000" for success and 1001, 1002 or 1004 for failures.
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
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 地图标注（012 的 WebMapMarkTBL：名称、几何、工号、站点、符号、公有或私有）与其分组（WebMapMarkGroupTBL，标注的分组ID）：
    /// 标注的增删、分组的增删改与标注换组；列表为本人的与公有的（admin 看全部），可按工号、关键字、站点与范围筛选。
    /// </summary>
    public class MarkOper
    {
        /// <summary>
        /// Writes an already serialized JSON string into the reply as UTF-8. It depends on
        /// WebOperationContext.Current, which exists only while a web request is being handled.
        /// </summary>
        private static Message Json(string json)
        {
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8");
        }

        private static SqlParameter[] Pars(params object[] values)
        {
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? (object)DBNull.Value)).ToArray();
        }

        /// <summary>
        /// Turns the helper's out error text into an exception so that, inside Done, it reaches the
        /// client as a fault. The affected row count it returns is what the not-found checks test.
        /// </summary>
        private static int Execute(string sql, params object[] values)
        {
            string err;
            int n = DataBaseHelper.ExecuteNonQuery(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return n;
        }

        private static NameValueCollection Form(Stream stream)
        {
            // Reads the whole body as UTF-8 and parses it like a query string, so the fields must
            // be form-urlencoded. A field that is missing reads back as null.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// On success, the string returned by job is wrapped with ToJSONSuccess. Any exception from
        /// job, such as a failed int.Parse or an error raised by Execute, is sent through
        /// ToJSONFault using only its message.
        /// </summary>
        private static Message Done(Func<string> job)
        {
            try
            {
                return Json(Utils.ToJSONSuccess(job()));
            }
            catch (Exception ex)
            {
                return Json(Utils.ToJSONFault(ex.Message));
            }
        }

        #region 标注

        public Message GetMapMarkList2(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            // An envelope becomes a four-corner ring so the range test gets a polygon. For
            // example, xmin 0, ymin 0, xmax 10, ymax 5 gives rings [[[0,0],[10,0],[10,5],[0,5]]].
            if (geometryType == "civGeometryEnvelope" && !string.IsNullOrWhiteSpace(geometry))
            {
                Extent ext = JsonConvert.DeserializeObject<Extent>(geometry);
                geometry = "{\"rings\":[[[" + ext.xmin + "," + ext.ymin + "],[" + ext.xmax + "," + ext.ymin + "],[" + ext.xmax + "," + ext.ymax + "],[" + ext.xmin + "," + ext.ymax + "]]]}";
            }
            List<object> values = new List<object>();
            // p stores a value and returns its placeholder, so placeholder numbers always match
            // the order of the values given to Pars. For example, a non-admin user with a keyword
            // gets @p0 for the user and @p1 for "%word%".
            Func<object, string> p = v => { values.Add(v); return "@p" + (values.Count - 1); };
            string sql = @"select t1.id, t1.markName, t1.geometry, t1.geometryType, t1.gonghao, t2.名称, t1.ctreateTime, t1.symbol, t1.分组ID
                from WebMapMarkTBL t1 left join FLOW_USERS t2 on t1.gonghao = t2.工号 where 1 = 1";
            // Only the exact user name admin sees every mark. Other users see public marks plus
            // their own, and a null currentUser is matched as an empty job number.
            if (currentUser != "admin")
            {
                sql += " and (t1.permission = '公有' or t1.gonghao = " + p(currentUser ?? "") + ")";
            }
            if (!string.IsNullOrWhiteSpace(gonghao))
            {
                sql += " and t1.gonghao = " + p(gonghao);
            }
            if (!string.IsNullOrWhiteSpace(keyWords))
            {
                sql += " and t1.markName like " + p("%" + keyWords + "%");
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and t1.站点 = " + p(station);
            }
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by t1.id", Pars(values.ToArray()), out err);
            if (!string.IsNullOrEmpty(err))
            {
                return Json(Utils.ToJSONFault(err));
            }
            GalneBex.MapMarkOper range = new GalneBex.MapMarkOper();
            List<MapMark> marks = new List<MapMark>();
            foreach (DataRow row in dt.Rows)
            {
                MapMark mark = new MapMark
                {
                    id = DBTool.ToInt(row["id"]),
                    name = row["markName"].ToString(),
                    author = row["名称"].ToString(),
                    gonghao = row["gonghao"].ToString(),
                    createTime = DBTool.ToDouble(row["ctreateTime"]),
                    geometry = Geometry.fromJSON(row["geometry"].ToString()),
                    geometryType = row["geometryType"].ToString(),
                    symbol = row["symbol"].ToString(),
                    groupid = row["分组ID"].ToString()
                };
                // The spatial filter runs in memory after the SQL query and applies only when both
                // geometryType and geometry were given. Otherwise every row that passed the SQL
                // filters is returned.
                if (string.IsNullOrWhiteSpace(geometryType) || string.IsNullOrWhiteSpace(geometry) || range.isRange(mark.geometry, mark.geometryType, geometry))
                {
                    marks.Add(mark);
                }
            }
            // A successful list is returned as the bare serialized array, not wrapped by
            // ToJSONSuccess, while a database error returns fault JSON.
            return Json(JsonConvert.SerializeObject(marks));
        }

        public Message AddMapMark2(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission, string groupId)
        {
            // Only gonghao and markName are required. Other null fields are stored as empty
            // strings, and an empty groupId stores NULL, which leaves the mark ungrouped.
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                return Json(Utils.ToJSONFault("添加失败，信息不完整"));
            }
            return Done(() =>
            {
                // ctreateTime is the number Utils.ToMilliseconds1970 derives from the local
                // DateTime.Now. The values follow the column order @p0 to @p8.
                Execute(@"insert into WebMapMarkTBL (markName, geometry, geometryType, gonghao, ctreateTime, 站点, symbol, permission, 分组ID)
                    values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", markName, geometry ?? "", geometryType ?? "", gonghao, Utils.ToMilliseconds1970(DateTime.Now), station ?? "",
                    symbol ?? "", permission ?? "", string.IsNullOrEmpty(groupId) ? (object)null : DBTool.ToInt(groupId));
                return "添加成功";
            });
        }

        public Message AddMapMark2Post(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return AddMapMark2(p["gonghao"], p["markName"], p["station"], p["geometry"], p["geometryType"], p["symbol"], p["permission"], p["groupId"]);
        }

        /// <summary>
        /// 标注换到分组（分组须存在；不填即不分组）
        /// </summary>
        public Message editMapMark(string id, string groupId)
        {
            // Passes a single id to the list version, which treats it as a one-element list.
            return editMapMarks(id, groupId);
        }

        /// <summary>
        /// 多个标注（逗号分隔）换到分组
        /// </summary>
        public Message editMapMarks(string id, string groupId)
        {
            return Done(() =>
            {
                // For example, "3, 7,,9" gives [3,7,9] because blank pieces are skipped. A
                // non-numeric piece makes int.Parse throw, and Done returns its message as a
                // fault.
                List<int> ids = (id ?? "").Split(',').Where(s => s.Trim() != "").Select(s => int.Parse(s.Trim())).ToList();
                if (ids.Count == 0)
                {
                    throw new Exception("标注ID不能为空");
                }
                object group = null;
                // An empty groupId leaves group null, which Pars sends as DBNull, so the marks
                // become ungrouped. Any other groupId must match an existing group before anything
                // is updated.
                if (!string.IsNullOrEmpty(groupId))
                {
                    group = DBTool.ToInt(groupId);
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from WebMapMarkGroupTBL where id = @p0", Pars(group))) == 0)
                    {
                        throw new Exception("分组不存在");
                    }
                }
                // The ids can be joined into the SQL text because each one was already parsed as
                // an int. The reply reports how many rows actually changed, which is lower than
                // the number of ids when some ids do not exist.
                int changed = Execute("update WebMapMarkTBL set 分组ID = @p0 where id in (" + string.Join(",", ids) + ")", group);
                return "修改成功" + changed + "条";
            });
        }

        public Message editMapMarksPost(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return editMapMarks(p["id"], p["groupId"]);
        }

        public Message RemoveMapMark2(string id)
        {
            return Done(() =>
            {
                // Zero affected rows means no mark had this id, and that is reported as a fault.
                if (Execute("delete from WebMapMarkTBL where id = @p0", DBTool.ToInt(id)) == 0)
                {
                    throw new Exception("标注不存在");
                }
                return "删除成功";
            });
        }

        public Message RemoveMapMark2Post(Stream requestStream)
        {
            return RemoveMapMark2(Form(requestStream)["id"]);
        }
        #endregion

        #region 分组

        /// <summary>
        /// info carries extra data for the caller, such as the id of a newly added group.
        /// </summary>
        private static Status Said(string statusCode, string errMsg, string info = "")
        {
            return new Status { statusCode = statusCode, errMsg = errMsg, info = info };
        }

        public Status addGroup(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return Said("1001", "分组名称不能为空");
            }
            // Group names are kept unique by counting matches before the insert; the count and the
            // insert run as separate statements.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from WebMapMarkGroupTBL where name = @p0", Pars(name))) > 0)
            {
                return Said("1002", "已存在同名分组");
            }
            string err;
            // SCOPE_IDENTITY returns the identity created by the insert in the same batch, and it
            // goes back to the caller as a string in info.
            object id = DataBaseHelper.ExecuteScalar("insert into WebMapMarkGroupTBL (name) values (@p0); select SCOPE_IDENTITY()", Pars(name), out err);
            return string.IsNullOrEmpty(err) ? Said("0000", "", DBTool.ToString(id)) : Said("1004", err);
        }

        public List<group> getGroups()
        {
            // Returns every group in id order as plain objects rather than as a Message.
            return DataBaseHelper.ExecuteDataTable("select id, name from WebMapMarkGroupTBL order by id", new SqlParameter[0]).Rows.Cast<DataRow>()
                .Select(r => new group { id = DBTool.ToInt(r["id"]), name = r["name"].ToString() }).ToList();
        }

        public Status updateGroupsName(string id, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return Said("1001", "分组名称不能为空");
            }
            string err;
            // The id is @p0 and the name is @p1 because Pars numbers by argument position, even
            // though name comes first in the SQL. Zero rows with no error means no group had that
            // id.
            int n = DataBaseHelper.ExecuteNonQuery("update WebMapMarkGroupTBL set name = @p1 where id = @p0", Pars(DBTool.ToInt(id), name), out err);
            return n > 0 ? Said("0000", "") : Said("1002", string.IsNullOrEmpty(err) ? "分组不存在" : err);
        }

        /// <summary>
        /// 删除分组，其标注不再分组
        /// </summary>
        public Status deleteGroupByID(string id)
        {
            string err;
            // The group row is deleted first, and its marks are reset only if a row was actually
            // removed.
            int n = DataBaseHelper.ExecuteNonQuery("delete from WebMapMarkGroupTBL where id = @p0", Pars(DBTool.ToInt(id)), out err);
            if (n == 0)
            {
                return Said("1002", string.IsNullOrEmpty(err) ? "分组不存在" : err);
            }
            // Clears 分组ID on the marks that pointed at the deleted group, so none refer to a
            // missing group. The reply is "0000" once the group row is gone.
            DataBaseHelper.ExecuteNonQuery("update WebMapMarkTBL set 分组ID = null where 分组ID = @p0", Pars(DBTool.ToInt(id)), out err);
            return Said("0000", "");
        }
        #endregion
    }
}
