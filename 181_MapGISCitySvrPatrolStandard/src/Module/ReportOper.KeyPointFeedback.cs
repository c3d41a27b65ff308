/*
 * Builds and runs SQL over patrol task points to report, for one task, who reached each inspection
 * or key point and what each point's feedback form recorded, and returns the results as paged
 * lists, full lists or Excel exports. Query text is assembled with string formatting: values pass
 * through EscapeSql, and sort text must pass IsValidSortFields first. On the feedback side,
 * GetFeedbackListSql reads the feedback-table configuration for the task and unions one select per
 * feedback table over a shared column list. It returns both the SQL and that column list to the
 * paged and full readers, which turn each row and its dynamic columns into
 * PatrolAndKeyPointFeedbackInfo. The arrival side has the same paged, full and export split over
 * fixed columns, and the paged readers count on the unpaged SQL before wrapping it in a page
 * query.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapgisK9.GisSever.Client;

using Newtonsoft.Json;
using MapGISCitySvr_Patrol_Standard.Entity;

using MapGISCitySvr_Patrol_Standard.IOper;
using System.Data.Odbc;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Peldavia_MapGISCitySvr_Edit;
using TelnoDex;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Null becomes an empty string and every single quote is doubled, so the value can sit
            // inside a quoted SQL literal; for example O'Neil becomes O''Neil.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 排序字段只能由列名、逗号和空格组成
        /// </summary>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        private static bool IsValidSortFields(string sortFields)
        {
            // Blank input passes and means no sorting. Otherwise the whole string may hold only
            // word characters, dots, square brackets, spaces and commas, so "ArriveTime desc" or
            // "[GIS编号],tp.ID" pass while text with a quote, semicolon, dash or parenthesis fails.
            // Callers append sortFields to SQL unquoted, which is why they run this check before
            // using it.
            return string.IsNullOrWhiteSpace(sortFields) || Regex.IsMatch(sortFields, @"^[\w\.\[\] ,]+$");
        }

        /// <summary>
        /// 按巡检点查询反馈情况
        /// </summary>
        /// <param name="pointID"></param>
        /// <returns></returns>
        public static ResultsEx<PatrolPointFeedbackInfo> GetPatrolPointFeedbackInfo(string pointID)
        {
            ResultsEx<PatrolPointFeedbackInfo> results = new ResultsEx<PatrolPointFeedbackInfo>();
            string statusCode = "";
            // The point row is inner-joined to its task and to the feedback config row whose 图层名称
            // equals the point's LayerName, so a point with no matching config gives no rows and
            // the method returns an empty result.
            string sql = string.Format(@"
                select task.Code, task.Name, point.*,config.反馈表名 from CIV_PATROL_TASK task
                join CIV_PATROL_TASK_POINT point on task.ID = point.TaskID 
                join 工单设备反馈配置表 config on point.LayerName = config.图层名称
                where point.ID = '{0}'", EscapeSql(pointID));
            DataTable dtPoint = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusCode);
            //巡检点对应的图层图层编码号
            Dictionary<int, string> dictSeeSkinfile = new Dictionary<int, string>();
            #region 查询事件配置表
            // The 整改事件 config is read before any point is handled, and the whole call throws if it
            // is absent, even when the point exists.
            string eventSql = string.Format(@"select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "整改事件");
            DataTable dtWorkflow = DatabaseHelper.Instance.ExecuteDataTable(eventSql, out statusCode);
            if (dtWorkflow == null || dtWorkflow.Rows.Count == 0) throw new Exception("未查询到相应的事件");
            string bizNo = dtWorkflow.Rows[0]["业务编码"].ToString();
            string bizName = dtWorkflow.Rows[0]["事件名称"].ToString();
            string bizMasterTable = dtWorkflow.Rows[0]["事件主表"].ToString();
            #endregion
            // Each joined row is tried in turn. A row whose handling throws is skipped so the next
            // one can be tried, and the first row that completes is returned at once.
            for (int i = 0; i < dtPoint.Rows.Count; i++)
            {
                try
                {
                    DataRow row = dtPoint.Rows[i];
                    string taskCode = DBTool.ToString(row["Code"]);
                    string taskName = DBTool.ToString(row["Name"]);
                    string position = DBTool.ToString(row["Position"]);
                    string layerName = DBTool.ToString(row["LayerName"]);
                    string gisLayer = DBTool.ToString(row["GisLayer"]);
                    string gisCode = DBTool.ToString(row["FieldValue"]);
                    int isFeedback = DBTool.ToInt(row["IsFeedback"]);
                    int feedbackMan = DBTool.ToInt(row["FeedbackMan"]);
                    int feedbackID = DBTool.ToInt(row["FeedbackID"]);
                    string sTableName = DBTool.ToString(row["反馈表名"]);
                    // The table name comes from the config row and the record is found by the
                    // point's FeedbackID.
                    string strSql = string.Format("select * from {0} where ID = '{1}'", sTableName, feedbackID);
                    DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out statusCode);
                    string sResult = "";
                    string sPortraitPath = "";//反馈人员头像路径
                    // Across every returned feedback row, each column whose value is exactly "是"
                    // is appended as "name : 是；", so columns 漏气=是 and 破损=否 give "漏气 : 是；". The 拍照
                    // value is taken before the "是" test so its path is kept whatever it holds,
                    // and with several rows the last row's 拍照 wins.
                    for (int j = 0; j < dataTable.Rows.Count; j++)
                    {
                        for (int t = 0; t < dataTable.Columns.Count; t++)
                        {
                            string s = DBTool.ToString(dataTable.Rows[j][t]);
                            if (dataTable.Columns[t].ToString() == "拍照")
                            {
                                sPortraitPath = s;
                            }
                            if (s != "是")
                            {
                                continue;
                            }


                            sResult = sResult + dataTable.Columns[t].ToString() + " : 是；";
                        }

                    }
                    PatrolPointFeedbackInfo info = new PatrolPointFeedbackInfo();
                    info.gisCode = gisCode;
                    info.gisLayer = gisLayer;
                    info.pointID = pointID;
                    info.position = position;
                    info.taskCode = taskCode;
                    info.taskName = taskName;
                    info.picture = sPortraitPath;
                    info.context = sResult;
                    results.getMe.Add(info);
                    // Returning inside the loop means at most one info object is ever added to the
                    // result.
                    return results;
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
            return results;
        }

        #region 巡检、关键点到位

        /// <summary>
        /// 按条件分页查询巡检或关键点到位情况
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="taskID">工单ID</param>
        /// <returns></returns>
        public static ResultsEx<PatrolAndKeyPointArriveInfo> GetPatrolAndKeyPointArriveInfoByPage(int pageSize, int pageIndex
            , string sortFields, string direction, string taskID)
        {
            ResultsEx<PatrolAndKeyPointArriveInfo> results = new ResultsEx<PatrolAndKeyPointArriveInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            // All validation and querying happen in the list method. When it rejects input it
            // returns null, so getMe is null alongside status "4001".
            List<PatrolAndKeyPointArriveInfo> pkpArriveList = GetPatrolAndKeyPointArriveListByPage(pageSize, pageIndex
                , sortFields, direction, taskID
                , out totalRcdNum, out statusCode, out errMsg);
            
            // Status, message and total count are copied through unchanged, and currentPageIndex
            // echoes the requested page.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.totalRcdNum = totalRcdNum;
            results.getMe = pkpArriveList;
            results.currentPageIndex = pageIndex;

            return results;
        }

        /// <summary>
        /// 按条件分页查询巡检或关键点到位
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="taskID">巡检工单ID</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public static List<PatrolAndKeyPointArriveInfo> GetPatrolAndKeyPointArriveListByPage(int pageSize, int pageIndex
            , string sortFields, string direction, string taskID
            , out int totalNum, out string statusCode, out string errMsg)
        {
            // The defaults report success with no records, and each early return below overwrites
            // them.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // A blank task ID returns null with "4001" rather than an empty list.
            if (string.IsNullOrWhiteSpace(taskID))
            {
                statusCode = "4001";
                errMsg = "EX4001：缺少查询参数，请检查！";
                return null;
            }
            // Sort text is later concatenated into the paging SQL, so text that fails the pattern
            // stops here with the same "4001" code.
            if (!IsValidSortFields(sortFields))
            {
                statusCode = "4001";
                errMsg = "EX4001：排序字段无效，请检查！";
                return null;
            }
            List<PatrolAndKeyPointArriveInfo> list = new List<PatrolAndKeyPointArriveInfo>();

            // Each point of the task is listed with the arriving user's name and the name of any
            // FLOW_GROUPS row with 类型 1 that the user belongs to through FLOW_USER_ROLE. The left
            // joins keep points with no arriving user or no such group, and a user in several such
            // groups yields one row per group.
            string sql = string.Format(@"select u.名称 as 到位人,groups.名称 as 分公司,tp.FieldValue as GIS编号,tp.LayerName as GIS图层, tp.Position as GIS坐标, tp.Remark as 位置, tp.ArriveTime from CIV_PATROL_TASK_POINT tp left join FLOW_USERS u on tp.ArriveMan = u.用户ID
                                        left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) groups on u.用户ID = groups.用户ID
 where tp.taskID = '{0}' ", EscapeSql(taskID));

            #region 分页设置

            // The count runs on the unpaged SQL, so totalNum covers every matching point, not only
            // the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);  //获取总记录数
            DataTable tb;
            // Paging needs a positive size and index and a sort field; otherwise the whole
            // unsorted result is returned. For example, pageSize 20 and pageIndex 3 give
            // recordBegin 41 and recordEnd 61, and descending order is requested only when
            // direction is exactly "desc".
            if (pageSize > 0 && pageIndex > 0 &&
                !string.IsNullOrWhiteSpace(sortFields))  //返回当前页记录
            {
                int recordBegin = pageSize * (pageIndex - 1) + 1;
                int recordEnd = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordBegin, recordEnd, direction == "desc");
            }

            #endregion
            // A null table or any error text throws here, unlike the feedback list reader, which
            // returns an empty list with status "0001".
            tb = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (tb == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow row in tb.Rows)
            {
                PatrolAndKeyPointArriveInfo info = new PatrolAndKeyPointArriveInfo();
                info.ArriveMan = DBTool.ToString(row["到位人"]);
                info.Company = DBTool.ToString(row["分公司"]);
                info.GISNo = DBTool.ToString(row["GIS编号"]);
                info.LayerName = DBTool.ToString(row["GIS图层"]);
                info.Position = DBTool.ToString(row["GIS坐标"]);
                info.Address = DBTool.ToString(row["位置"]);
                info.ArriveTime = DBTool.ToDateString(row["ArriveTime"]);
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// 查询巡检或关键点任务到位情况
        /// </summary>
        /// <param name="taskID">巡检任务ID</param>
        /// <returns></returns>
        public static ResultsEx<PatrolAndKeyPointArriveInfo> GetPatrolAndKeyPointArriveInfo(string taskID)
        {
            string errMsg = "";
            ResultsEx<PatrolAndKeyPointArriveInfo> results = new ResultsEx<PatrolAndKeyPointArriveInfo>();
            // The projection matches the paged query, but ordering is fixed to newest arrival
            // first and there is no paging. The task ID is not checked for blanks here; it is only
            // compared with taskID.
            string sql = string.Format(@"select u.名称 as 到位人,groups.名称 as 分公司,tp.FieldValue as GIS编号,tp.LayerName as GIS图层, tp.Position as GIS坐标, tp.Remark as 位置, tp.ArriveTime from CIV_PATROL_TASK_POINT tp left join FLOW_USERS u on tp.ArriveMan = u.用户ID
                                         left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) groups on u.用户ID = groups.用户ID
                                         where tp.taskID = '{0}'   order by ArriveTime desc", EscapeSql(taskID));
            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (tb == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow row in tb.Rows)
            {
                PatrolAndKeyPointArriveInfo info = new PatrolAndKeyPointArriveInfo();
                info.ArriveMan = DBTool.ToString(row["到位人"]);
                info.Company = DBTool.ToString(row["分公司"]);
                info.GISNo = DBTool.ToString(row["GIS编号"]);
                info.LayerName = DBTool.ToString(row["GIS图层"]);
                info.Position = DBTool.ToString(row["GIS坐标"]);
                info.Address = DBTool.ToString(row["位置"]);
                info.ArriveTime = DBTool.ToDateString(row["ArriveTime"]);
                results.getMe.Add(info);
            }
            return results;
        }

        /// <summary>
        /// 巡检或关键点到位详情导出Excel
        /// </summary>
        /// <param name="taskID">巡检或关键点管理</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string PatrolAndKeyPointArriveInfoExportUrl(string taskID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // This uses the unpaged reader, so the export is ordered newest arrival first and
            // query errors propagate as exceptions.
            List<PatrolAndKeyPointArriveInfo> values = GetPatrolAndKeyPointArriveInfo(taskID).getMe;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            dataTable.Columns.Add("序号");
            dataTable.Columns.Add("到位人");
            dataTable.Columns.Add("分公司");
            dataTable.Columns.Add("GIS编号");
            dataTable.Columns.Add("GIS图层");
            dataTable.Columns.Add("GIS坐标");
            dataTable.Columns.Add("位置");
            dataTable.Columns.Add("到位时间");
            // 序号 is a 1-based running number in list order.
            for (int i = 0; i < values.Count; i++)
            {
                DataRow dataRowNew = dataTable.NewRow();
                dataRowNew["序号"] = (i + 1).ToString();
                dataRowNew["到位人"] = values[i].ArriveMan;
                dataRowNew["分公司"] = values[i].Company;
                dataRowNew["GIS编号"] = values[i].GISNo;
                dataRowNew["GIS图层"] = values[i].LayerName;
                dataRowNew["GIS坐标"] = values[i].Position;
                dataRowNew["位置"] = values[i].Address;
                dataRowNew["到位时间"] = values[i].ArriveTime;
                dataTable.Rows.Add(dataRowNew);
            }
            // The exporter's status and message replace the success defaults set above.
            return ExportOper.Export2Excel(dataTable, "巡检及关键点到位详情", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 巡检或关键点书籍导出Excel
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public static ResultsEx<string> ExportPatrolAndKeyPointArriveInfo(string taskID)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string statusCode;
            string errMsg;
            // The export status and message pass through unchanged, and the returned string
            // becomes the single element of getMe.
            string url = PatrolAndKeyPointArriveInfoExportUrl(taskID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(url);
            return results;
        }
        #endregion

        #region 巡检反馈
        /// <summary>
        /// 巡检、关键点反馈信息按照条件查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="taskID"></param>
        /// <param name="filterName"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="feedbackinfo"></param>
        /// <param name="feedBackTimeFrom">反馈时间范围，起始</param>
        /// <param name="feedBackTimeTo">反馈时间范围，结束</param>
        /// <returns></returns>
        public static ResultsEx<PatrolAndKeyPointFeedbackInfo> GetPatrolAndKeyPointFeedbackInfoByPage(int pageSize, int pageIndex
            , string sortFields, string direction, string taskID, string filterName = "", string param1 = "", string param2 = "", string feedbackinfo = ""
            , string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            ResultsEx<PatrolAndKeyPointFeedbackInfo> results = new ResultsEx<PatrolAndKeyPointFeedbackInfo>();
            string statusCode = "";
            string errMSg = "";
            int totalRcdNum = 0;

            // A blank task ID or a failed config lookup reaches the caller as an empty list with
            // status "0001".
            List<PatrolAndKeyPointFeedbackInfo> pkpFeedBackList = GetPatrolAndKeyPointFeedbackListByPage(pageSize, pageIndex, sortFields, direction, taskID
                , filterName, param1, param2, feedbackinfo, out totalRcdNum, out statusCode, out errMSg, feedBackTimeFrom, feedBackTimeTo);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMSg;
            results.totalRcdNum = totalRcdNum;
            results.getMe = pkpFeedBackList;
            results.currentPageIndex = pageIndex;
            return results;
        }

        /// <summary>
        /// 巡检、关键点反馈信息sql，未拼接pagesql
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="filterName"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="feedbackinfo"></param>
        /// <param name="list">TableColumn</param>
        /// <param name="feedBackTimeFrom">反馈时间范围，起始</param>
        /// <param name="feedBackTimeTo">反馈时间范围，结束</param>
        /// <returns></returns>
        public static string GetFeedbackListSql(string taskID, string filterName, string param1, string param2, string feedbackinfo
            , out List<string> list, string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            // The list is always assigned, so callers can read it even when an empty string is
            // returned.
            list = new List<string>();
            if (string.IsNullOrWhiteSpace(taskID))
            {
                // Empty SQL is the signal callers report as "反馈表不存在".
                return "";
            }
            // This returns one row per distinct pair of feedback table and field set used by the
            // task's points. Points whose layer name contains 管段 are excluded, and so are configs
            // whose 是否删除 is '1'.
            string sql = @"select distinct 反馈表名,字段集 from CIV_PATROL_TASK_POINT tp left join 工单设备反馈配置表 t 
                            on tp.LayerName = t.图层名称 and tp.GISLayer = t.GIS图层
                            where  反馈表名 is not null and tp.LayerName not like '%管段%' 
                            and (t.是否删除 is NULL or t.是否删除 <> '1')";
            if (!string.IsNullOrWhiteSpace(taskID))
            {
                sql = sql + " and taskID = '" + EscapeSql(taskID) + "'";
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A failed config query also returns empty SQL.
            if (dt == null)
            {
                return "";
            }
            string allColumnName = "";//用于内部查询的列名
            //查询列名
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Field names come from the 字段名 column of the table returned for this table and
                // field set.
                string sTableName = DBTool.ToString(dt.Rows[i]["反馈表名"]);
                string sFieldName = DBTool.ToString(dt.Rows[i]["字段集"]);
                DataTable outTable = ToolMethod.DTTableFieldConfigQuery(sTableName, sFieldName);
                foreach (DataRow rowOut in outTable.Rows)
                {
                    string fieldname = DBTool.ToString(rowOut["字段名"]);
                    // GIS number, layer and position, feedback time and feedback person are
                    // excluded because the outer select takes them from the task point and user
                    // tables. 反馈部门 is excluded as well.
                    if (string.Equals(fieldname, "GIS编号") ||
                    string.Equals(fieldname, "GIS图层") ||
                    string.Equals(fieldname, "GIS坐标"))
                    {
                        continue;
                    }

                    if (string.Equals(fieldname, "反馈时间") ||
                        string.Equals(fieldname, "反馈部门") ||
                        string.Equals(fieldname, "反馈人"))
                    {
                        continue;
                    }
                    allColumnName += fieldname + ",";
                }
            }
            //去重复
            if (!string.IsNullOrWhiteSpace(allColumnName))
            {
                // Distinct keeps first-seen order, so a field shared by several tables appears
                // once, at its first position; "A,B,A,C," becomes [A,B,C].
                list = allColumnName.TrimEnd(',').Split(',').Distinct().ToList();
            }


            string result = "";
            string unionSql = "";
            string innerSql = "";
            // This counts the feedback tables that have a 备注 column; the keyword search uses 备注
            // only when every table does.
            int isContainBeizhu = 0;
            #region 内层查询

            // One select is built per feedback table, with the same columns in the same order as
            // list, so the selects can be combined with union.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sTableName = DBTool.ToString(dt.Rows[i]["反馈表名"]);
                string sFieldName = DBTool.ToString(dt.Rows[i]["字段集"]);
                List<FieldSchema> fieldSchemaList = ToolMethod.GetFieldSchemaByTableName(sTableName, sFieldName);
                // Find returns null when this table's schema has no 备注 field.
                FieldSchema schema = fieldSchemaList.Find(item => item.FieldName == "备注");
                if (schema!=null)
                { 
                    isContainBeizhu++;
                }

                // Each present column is appended as "[name],t.". For an absent one, the trailing
                // "t." is trimmed and "'' as [name],t." is appended. For list [A,B] with only A
                // present this goes "t." → "t.[A],t." → "t.[A]," → "t.[A],'' as [B],t.", and the
                // trim after the loop leaves "t.[A],'' as [B]". If the first field is absent, "t."
                // trims to nothing.
                sFieldName = "t.";
                foreach (string fieldname in list)
                {
                    bool result2 = false;
                    foreach (FieldSchema item in fieldSchemaList)
                    {
                        if (fieldname == item.FieldName)
                        {
                            if (!string.Equals(item.FieldName, "GIS编号") &&
                               !string.Equals(item.FieldName, "GIS图层") &&
                               !string.Equals(item.FieldName, "GIS坐标"))
                                sFieldName += "[" + item.FieldName + "],t.";
                            result2 = true;
                            break;
                        }
                    }

                    if (result2 == false)
                    {
                        sFieldName = sFieldName.TrimEnd('.').TrimEnd('t');
                        sFieldName += "'' as [" + fieldname + "],t.";
                    }
                }


                sFieldName = sFieldName.TrimEnd('.').TrimEnd('t').TrimEnd(',');
                // Each arm returns the point ID and GIS layer as keys for the outer join, then the
                // shared columns. A feedback record counts only when it matches the point's
                // FeedbackID, GIS layer and GIS number.
                sql = string.Format(@"select tp.ID,tp.GISLayer,{0} from CIV_PATROL_TASK_POINT tp 
                                  left join FLOW_USERS u on tp.FeedbackMan = u.用户ID
                                  left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) groups on u.用户ID = groups.用户ID
                                  inner hash join {1} t on tp.FeedbackID = t.ID  and tp.GISLayer = t.GIS图层 and tp.FieldValue= t.GIS编号
                                  where  t.ID is not null and t.ID != '' ", sFieldName, sTableName);

                if (!string.IsNullOrWhiteSpace(taskID))
                {
                    sql = sql + " and tp.taskID  = '" + EscapeSql(taskID) + "'";
                }
                // innerSql collects the arms before the 是/否 filter is added; the outer query uses
                // it to find points that have no feedback row at all.
                innerSql += sql;


                //为了处理未反馈的问题
                if (!string.IsNullOrWhiteSpace(filterName))
                {
                    // The filter applies only to a configured field. The Contains test on the
                    // built column text also succeeds for the literal form "'' as [name]".
                    if (list.Contains(filterName) && sFieldName.Contains(filterName))
                    {
                        if (!string.IsNullOrWhiteSpace(param1))
                        {
                            // "是" keeps rows where the field is null or empty, and "否" keeps rows
                            // with a value, narrowed to param2 when one is given. filterName goes
                            // into the SQL unquoted, and the list check above limits it to
                            // configured field names.
                            if (param1 == "是")
                            {
                                sql += string.Format(" and (t.{0} is null or t.{0} = '')", filterName);
                            }
                            else if (param1 == "否")
                            {
                                sql += string.Format(" and t.{0} is not null and t.{0} != ''", filterName);
                                if (!string.IsNullOrWhiteSpace(param2))
                                {
                                    sql += string.Format(" and t.{0} = '{1}'", filterName, EscapeSql(param2));
                                }
                            }
                        }
                    }
                }
                unionSql += sql;

                // Arms are joined with union, which also removes rows duplicated across arms.
                if (i < dt.Rows.Count - 1)
                {
                    unionSql += " union ";
                    innerSql += " union ";
                }
            }
            // The outer query starts from every task point and attaches the union as T. T.*
            // supplies ID, GISLayer and every shared column after the point and user columns.
            sql = @"select u.名称 as 反馈人名,groups.名称 as 分公司,tp.FieldValue as GIS编号,tp.Remark1,tp.LayerName as GIS图层,tp.Position as GIS坐标, tp.Remark as 到位位置, tp.FeedbackTime, tp.IsCheck,T.*
                    from CIV_PATROL_TASK_POINT tp left join FLOW_USERS u on tp.FeedbackMan = u.用户ID 
                    left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1) groups on u.用户ID = groups.用户ID";
            //解决未反馈查询漏掉一些查询的情况
            if (!string.IsNullOrWhiteSpace(filterName) && list.Contains(filterName)
                                                        && !string.IsNullOrWhiteSpace(param1) && param1.Equals("否"))
            {
                sql +=" inner hash join ";
            }
            else
            {
                sql += " left hash join ";
            }
            // The 管段 exclusion is repeated because this query starts from all points, not only
            // those seen in the config query.
            sql+=string.Format(" ({0}) T on T.ID = tp.ID and T.GISLayer = tp.GISLayer where tp.LayerName not like '%管段%'  ", unionSql);
             if (!string.IsNullOrWhiteSpace(taskID))
            {
                sql = sql + " and tp.taskID  = '" + EscapeSql(taskID) + "'";
            }
            // For "是", the left join alone would keep every point. This condition keeps points
            // matched by the empty-field filter, plus points that appear in no arm at all, and
            // drops points whose field has a value.
            if (!string.IsNullOrWhiteSpace(filterName) && list.Contains(filterName)
                                                       && !string.IsNullOrWhiteSpace(param1) && param1.Equals("是"))
            {
                sql+=string.Format(" and (T.ID is not null or tp.ID not in (select ID from ({0}) temp)) ", innerSql);
            }
            //查询条件
            if (!string.IsNullOrWhiteSpace(feedbackinfo))
            {
                // The keyword is escaped once and matched as a substring of the GIS number, remark
                // and layer name.
                string keyword = EscapeSql(feedbackinfo);
                string tempFilter = " tp.FieldValue like '%" + keyword + "%'  or tp.Remark like '%" + keyword + "%' or tp.LayerName like '%" + keyword + "%'";
                if (isContainBeizhu == dt.Rows.Count)
                {
                    tempFilter += " or t.备注 like '%" + keyword + "%'";
                }
                sql = sql + " and (" + tempFilter + ")";
            }

            // The time range applies only when both bounds are given, and then both bounds are
            // inclusive; a single bound is ignored.
            if (!string.IsNullOrWhiteSpace(feedBackTimeFrom) && !string.IsNullOrWhiteSpace(feedBackTimeTo))
            {
                sql = sql + " and tp.FeedbackTime >= '" + EscapeSql(feedBackTimeFrom) + "' and tp.FeedbackTime <= '" + EscapeSql(feedBackTimeTo) + "'";
            }
            #endregion
            result = sql;

            return result;
        }

        /// <summary>
        /// 巡检或关键点反馈信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="taskID"></param>
        /// <param name="filterName"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="feedbackinfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="feedBackTimeFrom">反馈时间范围，起始</param>
        /// <param name="feedBackTimeTo">反馈时间范围，结束</param>
        /// <returns></returns>
        public static List<PatrolAndKeyPointFeedbackInfo> GetPatrolAndKeyPointFeedbackListByPage(int pageSize, int pageIndex
            , string sortFields, string direction, string taskID, string filterName, string param1, string param2, string feedbackinfo
            , out int totalNum, out string statusCode, out string errMsg
            , string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolAndKeyPointFeedbackInfo> listPatrolFeedback = new List<PatrolAndKeyPointFeedbackInfo>();
            List<string> listFieldName = new List<string>();

            // The same field list drives the dynamic columns read from each row below.
            string sql = GetFeedbackListSql(taskID, filterName, param1, param2, feedbackinfo, out listFieldName
                , feedBackTimeFrom, feedBackTimeTo);
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return listPatrolFeedback; 
            }
            if (!IsValidSortFields(sortFields))
            {
                statusCode = "0001";
                errMsg = "排序字段无效";
                return listPatrolFeedback;
            }

            // The count runs on the unpaged SQL. Any error text it sets in errMsg is replaced by
            // the out parameter of the later ExecuteDataTable call.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);  //获取总记录数
            #region 分页设置
            DataTable tb;
            // The page bounds are computed as in the arrival reader: pageSize 10 and pageIndex 1
            // give 1 and 11.
            if (pageSize > 0 && pageIndex > 0 &&
                !string.IsNullOrWhiteSpace(sortFields))  //返回当前页记录
            {
                int recordBegin = pageSize * (pageIndex - 1) + 1;
                int recordEnd = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordBegin, recordEnd, direction == "desc");
            }
            #endregion

            tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query returns an empty list with "0001" and the query's error text, while
            // totalNum keeps the count already taken.
            if (tb == null || errMsg != "")
            {
                statusCode = "0001";
                return listPatrolFeedback;
            }
            foreach (DataRow row in tb.Rows)
            {
                PatrolAndKeyPointFeedbackInfo info = new PatrolAndKeyPointFeedbackInfo();
                // ID comes from the union part T, so it is null for points without a matched
                // feedback row.
                info.ID = DBTool.ToString(row["ID"]);
                info.FeedbackMan = DBTool.ToString(row["反馈人名"]);
                info.Company = DBTool.ToString(row["分公司"]);
                info.FeedbackTime = DBTool.ToDateString(row["FeedbackTime"]);
                info.GISNo = DBTool.ToString(row["GIS编号"]);
                info.Remark1 = DBTool.ToString(row["Remark1"]);
                info.LayerName = DBTool.ToString(row["GIS图层"]);
                info.Position = DBTool.ToString(row["GIS坐标"]);
                info.Address = DBTool.ToString(row["到位位置"]);
                info.IsCheck = DBTool.ToString(row["IsCheck"]);
                #region 添加内容属性
                // Every key is a column of the row because each union arm selects all of them.
                // 反馈距离 is shown under the name "反馈距离(米)".
                foreach (string key in listFieldName)
                {
                    TableColumn rowProp = new TableColumn();
                    if (key == "反馈距离")
                    {
                        rowProp.FieldName = "反馈距离(米)";
                        rowProp.FieldValue = DBTool.ToString(row["反馈距离"]);
                    }
                    else
                    {
                        rowProp.FieldName = key;
                        rowProp.FieldValue = DBTool.ToString(row[key]);
                    }
                    // Columns the provider types as System.DateTime are reformatted to second
                    // precision, replacing the plain string set just above.
                    if (row.Table.Columns[key].DataType.FullName == "System.DateTime")
                    {
                        rowProp.FieldValue = DBTool.ToDateString(row[key], "yyyy-MM-dd HH:mm:ss");
                    }

                    info.WebRow.Add(rowProp);
                }
                #endregion
                listPatrolFeedback.Add(info);


            }
            return listPatrolFeedback;
        }

        /// <summary>
        /// This is the unpaged counterpart of the list reader and is used by the export. It uses
        /// the same SQL and row mapping, takes no count, and can add an ascending sort.
        /// </summary>
        public static ResultsEx<PatrolAndKeyPointFeedbackInfo> GetPatrolAndKeyPointFeedbackInfo(string taskID, string filterName, string param1, string param2, string feedbackinfo
            , out string statusCode, out string errMsg
            , string sortFields = "", string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            ResultsEx<PatrolAndKeyPointFeedbackInfo> results = new ResultsEx<PatrolAndKeyPointFeedbackInfo>();
            statusCode = "0000";
            errMsg = "";

            List<string> listFieldName = new List<string>();
            string sql = GetFeedbackListSql(taskID, filterName, param1, param2, feedbackinfo
                , out listFieldName, feedBackTimeFrom, feedBackTimeTo);
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return results;
            }

            if (!IsValidSortFields(sortFields))
            {
                statusCode = "0001";
                errMsg = "排序字段无效";
                return results;
            }

            // The SQL is wrapped as a derived table so sortFields can name its output columns.
            // Order is always ascending, and blank sort text leaves the order to the database.
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                sql = "select * from ( " + sql + " ) t order by " + sortFields + " asc";
            }

            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (tb == null || errMsg != "")
            {
                statusCode = "0001";
                return results;
            }

            foreach (DataRow row in tb.Rows)
            {
                PatrolAndKeyPointFeedbackInfo info = new PatrolAndKeyPointFeedbackInfo();
                info.ID = DBTool.ToString(row["ID"]);
                info.FeedbackMan = DBTool.ToString(row["反馈人名"]);
                info.Company = DBTool.ToString(row["分公司"]);
                info.FeedbackTime = DBTool.ToDateString(row["FeedbackTime"]);
                info.GISNo = DBTool.ToString(row["GIS编号"]);
                info.Remark1 = DBTool.ToString(row["Remark1"]);
                info.LayerName = DBTool.ToString(row["GIS图层"]);
                info.Position = DBTool.ToString(row["GIS坐标"]);
                info.Address = DBTool.ToString(row["到位位置"]);
                info.IsCheck = DBTool.ToString(row["IsCheck"]);
                #region 添加内容属性
                foreach (string key in listFieldName)
                {
                    TableColumn rowProp = new TableColumn();
                    if (key == "反馈距离")
                    {
                        rowProp.FieldName = "反馈距离(米)";
                        rowProp.FieldValue = DBTool.ToString(row["反馈距离"]);
                    }
                    else
                    {
                        rowProp.FieldName = key;
                        rowProp.FieldValue = DBTool.ToString(row[key]);
                    }
                    if (row.Table.Columns[key].DataType.FullName == "System.DateTime")
                    {
                        rowProp.FieldValue = DBTool.ToDateString(row[key], "yyyy-MM-dd HH:mm:ss");
                    }

                    info.WebRow.Add(rowProp);
                }
                #endregion
                results.getMe.Add(info);
            }

            return results;

        }

        /// <summary>
        /// 导出所有符合查询条件的巡检和关键点反馈的记录
        /// </summary>
        /// <param name="taskID">工单的ID</param>
        /// <param name="filterName">筛选字段名称</param>
        /// <param name="param1">参数1</param>
        /// <param name="param2">参数2</param>
        /// <param name="feedbackinfo">搜索关键字</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="noPicture">是否导出图片</param>
        /// <param name="feedBackTimeFrom">反馈时间范围，起始</param>
        /// <param name="feedBackTimeTo">反馈时间范围，结束</param>
        /// <returns></returns>
        public static string PatrolAndKeyPointFeedbackInfoExportUrl(string taskID, string filterName, string param1, string param2, string feedbackinfo,
            out string statusCode, out string errMsg, string sortFields = "", bool noPicture = false
            , string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            // These defaults are replaced at once by the query's out values, and later by the
            // exporter's.
            statusCode = "0000";
            errMsg = "";
            // If the query fails, values is an empty list and the export still runs with only the
            // fixed columns.
            List<PatrolAndKeyPointFeedbackInfo> values = GetPatrolAndKeyPointFeedbackInfo(taskID, filterName, param1, param2, feedbackinfo, out statusCode, out errMsg, sortFields
                , feedBackTimeFrom, feedBackTimeTo).getMe;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            dataTable.Columns.Add("序号");
            dataTable.Columns.Add("反馈人");
            dataTable.Columns.Add("分公司");
            dataTable.Columns.Add("GIS编号");
            dataTable.Columns.Add("阀门编号");
            dataTable.Columns.Add("GIS图层");
            dataTable.Columns.Add("GIS坐标");
            dataTable.Columns.Add("位置");
            dataTable.Columns.Add("反馈时间");
            dataTable.Columns.Add("是否查看");

            // fieldInfo is a single scratch object reused to hold each column name and cell value;
            // it is not stored anywhere.
            TableColumn fieldInfo = new TableColumn();
            // Dynamic columns are taken from the first record only. Every record from one query
            // carries the same WebRow names in the same order, so these columns cover all rows.
            for (int i = 0; values.Count > 0 && i < values[0].WebRow.Count; i++)
            {
                fieldInfo.FieldName = values[0].WebRow[i].FieldName;
                if (fieldInfo.FieldName == "反馈距离")
                    fieldInfo.FieldName = "反馈距离(米)";
                if (!dataTable.Columns.Contains(fieldInfo.FieldName))
                {
                    dataTable.Columns.Add(fieldInfo.FieldName);
                }
            }
            for (int i = 0; i < values.Count; i++)
            {
                DataRow dataRowNew = dataTable.NewRow();
                dataRowNew["序号"] = (i + 1).ToString();
                dataRowNew["反馈人"] = values[i].FeedbackMan;
                dataRowNew["分公司"] = values[i].Company;
                dataRowNew["GIS编号"] = values[i].GISNo;
                // 阀门编号 is filled from Remark1.
                dataRowNew["阀门编号"] = values[i].Remark1;
                dataRowNew["GIS图层"] = values[i].LayerName;
                dataRowNew["GIS坐标"] = values[i].Position;
                dataRowNew["位置"] = values[i].Address;
                dataRowNew["反馈时间"] = values[i].FeedbackTime;
                dataRowNew["是否查看"] = values[i].IsCheck;
                // Each dynamic value is stored under its column name, which already carries the
                // "(米)" suffix added by the readers for the distance field.
                for (int j = 0; j < values[i].WebRow.Count; j++)
                {
                    fieldInfo.FieldName = values[i].WebRow[j].FieldName;
                    if (values[i].WebRow[j].FieldName == "反馈距离")
                        fieldInfo.FieldName = "反馈距离(米)";
                    fieldInfo.FieldValue = values[i].WebRow[j].FieldValue;
                    dataRowNew[fieldInfo.FieldName] = fieldInfo.FieldValue;
                }
                dataTable.Rows.Add(dataRowNew);
            }
            // noPicture is passed through to the feedback exporter, whose status and message
            // become this method's outputs.
            return ExportOper.Export2ExcelForFeedBack(dataTable, "巡检及关键点反馈详情", noPicture, out statusCode, out errMsg, null);
        }

        #endregion
    }
}
