/*
 * Lists and exports device feedback records taken from every configured feedback table.
 * GetAllFeedbackListSql reads the feedback configuration, skipping pipe-segment and pipe-line
 * layers. It finds the columns shared by all matching tables and keeps the configured display
 * fields among them. It then builds one filtered SELECT per configuration row, joined to task
 * points, tasks, plans, areas, users and groups, and combines them with UNION.
 * GetDeviceFeedbackInfoListByPage can page that query after checking the sort fields, and it maps
 * rows into PatrolAndKeyPointFeedbackInfo with dynamic WebRow columns.
 * DeviceFeedbackInfoListByPageExportUrl orders the query by feedback time and copies the rows into
 * a table exported to Excel. Both callers rely on the showFields list matching the columns that
 * the builder selected.
 */
using System;
using DBTool = CityServer.Lawer.DBTool;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;


using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace CityServer.TELRALIA.DAL
{
    /// <summary>
    /// Stateless apart from the shared database helper; each call builds its SQL from scratch.
    /// </summary>
    public class ReportOper
    {
        /// <summary>
        /// 日常巡检-反馈详情
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="feedbackinfo">图层名称、工单名称或者部件号</param>
        /// <param name="layerName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoListByPage(int pageSize, int pageIndex, string sortFields,
           string direction, string feedbackinfo, string layerName, string station,string reporter, string dateFrom, string dateTo,
           out int totalNum, out string statusCode, out string errMsg)
        {
            // Every failure in this method reports "0001".
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolAndKeyPointFeedbackInfo> infoList = new List<PatrolAndKeyPointFeedbackInfo>();

            List<string> showFields = new List<string>();
            // An empty SQL string means no feedback configuration row matched the layer filter.
            string sql = GetAllFeedbackListSql(feedbackinfo, layerName, dateFrom, dateTo, reporter, station, out showFields);

            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return infoList;
            }

            // Paging applies only when pageSize and pageIndex are positive and sortFields is
            // given. Otherwise the whole UNION is returned unordered and totalNum stays 0.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields)) //分页
            {
                // sortFields goes straight into the paged SQL, so every part of it must name a
                // fixed column or a show field.
                if (!IsSortField(sortFields, showFields))
                {
                    statusCode = "0001";
                    errMsg = "排序字段无效";
                    return infoList;
                }
                // The total is counted on the unpaged query, so it reflects all matches rather
                // than one page.
                totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                // Example: pageSize 20 and pageIndex 3 give from 41 and to 61.
                int from = (pageIndex - 1) * pageSize + 1;
                int to = pageSize * (pageIndex) + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, from, to, direction == "desc");


            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql,out errMsg);
            // A non-empty errMsg counts as failure even when a table came back; the message is
            // passed back to the caller.
            if (dt == null || errMsg!="")
            {
                statusCode = "0001";
                return infoList;
            }
            foreach (DataRow r in dt.Rows)
            {
                PatrolAndKeyPointFeedbackInfo info = new PatrolAndKeyPointFeedbackInfo();
                info.ID = DBTool.ToString(r["ID"]);
                info.FeedbackMan = DBTool.ToString(r["反馈人名"]);
                info.Company = DBTool.ToString(r["分公司"]);
                info.FeedbackTime = DBTool.ToDateString(r["FeedbackTime"]);
                info.GISNo = DBTool.ToString(r["GIS编号"]);
                info.Remark1 = DBTool.ToString(r["Remark1"]);
                info.LayerName = DBTool.ToString(r["GIS图层"]);
                info.Position = DBTool.ToString(r["GIS坐标"]);
                info.Address = DBTool.ToString(r["到位位置"]);
                info.IsCheck = DBTool.ToString(r["IsCheck"]);
                info.AreaName = DBTool.ToString(r["AreaName"]);
                // Each show field becomes a name/value pair. "反馈距离" is labelled with a "(米)"
                // suffix, and DateTime values are reformatted as "yyyy-MM-dd HH:mm:ss".
                foreach (string showField in showFields)
                {
                    TableColumn tColumn = new TableColumn();
                    if (showField == "反馈距离")
                    {
                        tColumn.FieldName = "反馈距离(米)";
                        tColumn.FieldValue = DBTool.ToString(r["反馈距离"]);
                    }
                    else
                    {
                        tColumn.FieldName = showField;
                        tColumn.FieldValue = DBTool.ToString(r[showField]);
                    }
                    // The column is looked up by its original name, so the renamed label does not
                    // affect this type check.
                    if (r.Table.Columns[showField].DataType.FullName == "System.DateTime")
                    {
                        tColumn.FieldValue = DBTool.ToDateString(r[showField], "yyyy-MM-dd HH:mm:ss");
                    }
                    info.WebRow.Add(tColumn);
                }
                infoList.Add(info);
            }

            return infoList;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each comma part is trimmed and stripped of its brackets, then matched case-sensitively.
        /// For example, "[GIS编号], FeedbackTime" passes, while "FeedbackTime desc" or an empty part
        /// from a trailing comma fails.
        /// </summary>
        private static bool IsSortField(string sortFields, List<string> showFields)
        {
            string[] columns = { "反馈人名", "用户ID", "分公司", "ID", "GISLayer", "GIS编号", "Remark1", "GIS图层", "GIS坐标", "到位位置", "FeedbackTime", "IsCheck", "AreaName" };
            foreach (string part in sortFields.Split(','))
            {
                string name = part.Trim().TrimStart('[').TrimEnd(']');
                if (!columns.Contains(name) && !showFields.Contains(name))
                {
                    return false;
                }
            }
            return true;
        }

        public string GetAllFeedbackListSql(string feedbackinfo, string layerName, string dateFrom, string dateTo,
            string reporter,string station, out List<string> list)
        {
            list = new List<string>();
            // DISTINCT covers all four columns, so one table can appear in several rows, for
            // example with different layer names. Layers whose GIS图层 contains "管段" or "管线" are
            // excluded.
            string sql = @"select distinct 反馈表名,字段集,GIS图层, 图层名称 from 工单设备反馈配置表
                       where 反馈表名 is not null and ([是否删除] is null or [是否删除]=0)
                       and GIS图层 not like '%管段%' and GIS图层 not like '%管线%'";

            if (!string.IsNullOrWhiteSpace(layerName))
            {
                sql += " and [图层名称]='" + SqlText(layerName) + "'";
            }
            DataTable dtTableInfo = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Callers treat the empty string as "no feedback table".
            if (dtTableInfo == null || dtTableInfo.Rows.Count == 0)
            {
                return "";
            }

            //所有的反馈表
            List<string> tableNames = new List<string>();
            for (int i = 0; i < dtTableInfo.Rows.Count; i++)
            {
                string tableName = DBTool.ToString(dtTableInfo.Rows[i]["反馈表名"]);
                if (!tableNames.Contains(tableName))
                {
                    tableNames.Add(tableName);
                }
            }
            List<string> fields = new List<string>();
            List<string> tableFieldSqlList = new List<string>();
            foreach (var tb in tableNames)
            {
                // Intersecting the sys.columns names of every table yields only the columns
                // present in all of them. ID, GIS编号 and GIS图层 are dropped because the fixed select
                // list already outputs columns with those names.
                tableFieldSqlList.Add("SELECT NAME FROM sys.columns WHERE object_id = OBJECT_ID('" + SqlText(tb) + "')");
            }
            string tableFieldSql = string.Join(" INTERSECT ", tableFieldSqlList);
            // If this query fails, fields stays empty, so no configured field passes the next
            // filter and only the fixed columns are selected.
            DataTable dt5 = Robot.DatabaseHelper.Instance.ExecuteDataTable(tableFieldSql);
            if (dt5 != null)
            {

                foreach (DataRow tplimitesTableName in dt5.Rows)
                {
                    string fieldName = DBTool.ToString(tplimitesTableName["NAME"]);
                    if (fieldName == "ID" || fieldName == "GIS编号" || fieldName == "GIS图层")
                    {
                        continue;
                    }
                    fields.Add(fieldName);
                }
            }
            for (int i = 0; i < dtTableInfo.Rows.Count; i++)
            {
                string tableName = DBTool.ToString(dtTableInfo.Rows[i]["反馈表名"]);
                string fieldsValue = DBTool.ToString(dtTableInfo.Rows[i]["字段集"]);
                // Config rows arrive per table, so the list order follows the first table that
                // names each field.
                DataTable dt4 = ToolMethod.DTTableFieldConfigQuery(tableName, fieldsValue); //工单设备反馈配置表
                foreach (DataRow row in dt4.Rows)
                {
                    string fieldName = DBTool.ToString(row["字段名"]);
                    if (!string.Equals(fieldName, "GIS编号") &&
                        !string.Equals(fieldName, "GIS图层") &&
                        !string.Equals(fieldName, "GIS坐标") &&
                        !string.Equals(fieldName, "反馈时间") &&
                        !string.Equals(fieldName, "反馈部门") &&
                        !string.Equals(fieldName, "反馈人"))
                    {
                        // Keeping only fields that every table has lets the same t.<field> list
                        // stay valid in every UNION branch.
                        if (!list.Contains(fieldName) && fields.Contains(fieldName))
                        {
                            list.Add(fieldName);//派单样表里定义的找到排序
                        }
                    }

                }
            }
            //构造总sql
            List<string> totalSql = new List<string>();
            // One SELECT per configuration row. All branches share the same column list, which
            // keeps the UNION aligned.
            foreach (var dr in dtTableInfo.Rows)
            {
                DataRow r = (DataRow)dr;
                string tableName = DBTool.ToString(r["反馈表名"]);
                string layerTitleName = DBTool.ToString(r["图层名称"]);

                List<string> tmpFileds = new List<string>();
                foreach (var filedValue in list)
                {
                    tmpFileds.Add("t." + filedValue);
                }
                string filedValues = string.Join(",", tmpFileds);

                // Example: with list ["备注","状态"], this yields "select t.备注,t.状态," followed by the
                // fixed columns.
                sql = @"select " + filedValues + (tmpFileds.Count > 0 ? "," : "");
                sql += @"
                            u.名称 as 反馈人名
                            ,u.用户ID
                            ,groups.名称 as 分公司
                            ,tp.ID,tp.GISLayer,tp.FieldValue as GIS编号,tp.Remark1,tp.LayerName as GIS图层,tp.Position as GIS坐标, tp.Remark as 到位位置, tp.FeedbackTime, tp.IsCheck,area.Name as AreaName
                            from " + tableName + @" t
                            left join  dbo.CIV_PATROL_TASK_POINT tp on t.ID=tp.FeedbackID and t.GIS图层=tp.GisLayer 
                            left join [CIV_PATROL_TASK] task on task.ID=tp.[TaskID]
                            left join [CIV_PATROL_PLAN] [plan] on task.[PlanID]=[plan].ID
                            left join [CIV_PATROL_AREA] area on [plan].[AreaID]=area.ID
                            left join dbo.FLOW_USERS u on tp.FeedbackMan=u.用户ID
                            left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r 
                                       join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) 
                                       groups on u.用户ID = groups.用户ID";
                //查询条件
                sql += " where 1=1 ";
                // Each branch is limited to its own layer's task points through tp.LayerName.
                if (!string.IsNullOrWhiteSpace(layerTitleName))
                {
                    sql += " and tp.LayerName='" + SqlText(layerTitleName) + "'";
                }
                // The keyword is matched against the point value, task name, area name and user
                // name. It is also matched against t.备注, t.状态 and t.本点号, but only when those
                // columns are in the shared field list.
                if (!string.IsNullOrWhiteSpace(feedbackinfo))
                {
                    string safeInfo = SqlText(feedbackinfo);
                    sql += " and (tp.FieldValue like '%" + safeInfo + @"%' 
                                or task.[Name] like '%" + safeInfo + "%'\r\n" +
                                @"or area.[Name] like '%" + safeInfo + "%'\r\n" +
                                @"or u.名称 like '%" + safeInfo + "%'";
                    if (list.Contains("备注"))
                    {
                        sql += " or t.备注 like '%" + safeInfo + "%'";
                    }
                    if(list.Contains("状态"))
                    {
                        sql += " or t.状态 like '%" + safeInfo + "%'";
                    }
                    if (list.Contains("本点号"))
                    {
                        sql += " or t.本点号 like '%" + safeInfo + "%'";
                    }
                    sql += ")";
                }
                // Both bounds are required, and both ends are inclusive.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql += " and (tp.FeedbackTime>='" + SqlText(dateFrom) + "' and tp.FeedbackTime<='" + SqlText(dateTo) + "')";
                }
                if (!string.IsNullOrWhiteSpace(reporter))
                {
                    sql += " and u.名称='" + SqlText(reporter) + "'";
                }
                // The station filter wraps the branch as derived table T, joined on 用户ID to users
                // in a group with that name. For this reason the exporter orders by T.FeedbackTime
                // instead.
                if (!string.IsNullOrWhiteSpace(station))
                {
                    string strStation = "select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g \r\n" +
                                   "on r.机构ID = g.机构ID and 名称 = '" + SqlText(station) + "'";
                    sql = "select T.* from (" + sql + ") T join (" + strStation + ") T1 on T.用户ID=T1.用户ID";

                }
                // Identical branch texts, for example from rows that differ only in 字段集, are added
                // once.
                if (!totalSql.Contains(sql))
                {
                    totalSql.Add(sql);
                }
            }

            // UNION, not UNION ALL, so identical rows coming from different branches also collapse
            // into one.
            return string.Join(" union ", totalSql);

        }
        public string DeviceFeedbackInfoListByPageExportUrl(string feedbackinfo, string layerName,
            out string statusCode, out string errMsg,
            string station="",string reporter="", string dateFrom="", string dateTo="")
        {
            statusCode = "0000";
            errMsg = "";
            List<string> showFields = new List<string>();
            string sql = GetAllFeedbackListSql(feedbackinfo, layerName, dateFrom, dateTo, reporter,station, out showFields);
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return "";
            }
            // The ORDER BY qualifier follows the alias used in the generated SELECT text: T when
            // the station wrapper was applied, tp otherwise.
            if(!string.IsNullOrWhiteSpace(station))
            {
                sql += " order by T.FeedbackTime desc";
            }
            else
            {
                sql += " order by tp.FeedbackTime desc";

            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                statusCode = "0001";
                errMsg = "查询失败";
                return "";
            }

            // The fixed columns come first, then the show fields in list order.
            DataTable p = new DataTable();
            p.Columns.Add("序号");
            p.Columns.Add("反馈人");
            p.Columns.Add("部门");
            p.Columns.Add("GIS编号");
            p.Columns.Add("GIS图层");
            p.Columns.Add("GIS坐标");
            p.Columns.Add("反馈时间");
            p.Columns.Add("所属区域");
            p.Columns.Add("是否查看");
            for (int i = 0; i < showFields.Count; i++)
            {
                string showField = showFields[i];
                if (showField == "反馈距离")
                {
                    showField = "反馈距离(米)";
                }
                // Skips any name already present, because DataTable rejects a duplicate column
                // name.
                if (!p.Columns.Contains(showField))
                {
                    p.Columns.Add(showField);
                }
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow dr2 = p.NewRow();
                // A 1-based row number in the order of the query results.
                dr2["序号"] = (i + 1).ToString();
                dr2["反馈人"] = DBTool.ToString(dr["反馈人名"]);
                dr2["部门"] =DBTool.ToString(dr["分公司"]);
                dr2["GIS编号"] = DBTool.ToString(dr["GIS编号"]);
                dr2["GIS图层"] = DBTool.ToString(dr["GIS图层"]);
                dr2["GIS坐标"] = DBTool.ToString(dr["GIS坐标"]);
                dr2["反馈时间"] = DBTool.ToString(dr["FeedbackTime"]);
                dr2["所属区域"] = DBTool.ToString(dr["AreaName"]);
                dr2["是否查看"] = DBTool.ToString(dr["IsCheck"]);

                for (int j = 0; j < showFields.Count; j++)
                {
                    string showField = showFields[j];
                    if (showField == "反馈距离")
                    {
                        showField = "反馈距离(米)";
                    }
                    // Reads the original field name from the query row and writes it under the
                    // possibly renamed column.
                    dr2[showField] = DBTool.ToString(dr[showFields[j]]);
                }
                p.Rows.Add(dr2);
            }
            // statusCode and errMsg are passed by ref so the export can report its own outcome
            // alongside the returned value.
            return Robot.ConvertExtensions.Export2Excel(p,"巡检及关键点反馈详情", ref statusCode, ref errMsg);
        }
    }
}
