/*
 * Reads project data for a lifecycle view: design and tender milestone dates, 隐患 reports with
 * their flow details, site inspection records and the project name. Each method builds one query
 * from its arguments, quotes the values through SqlValue, runs it via
 * DataBaseHelper.ExecuteDataTable without naming a connection, and maps the rows to model objects.
 * All of them share one contract. statusCode is 0000 on success, and becomes 0001 with an empty
 * list whenever the helper returns any error text. totalNum is always set to 0.
 */
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.IxreDex.DAL
{
    class Lifecycle
    {
        public List<flowModel> GetflowPath(string projectNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<flowModel> list = new List<flowModel>();
            //"委托日期", "送审日期", "出图日期", "变更日期", "分包合同签订", "中标时间", "是否有危大作业"
            string sql = @"select sj.委托日期, sj.送审日期, sj.出图日期, sj.变更附件, sj.危大工程情况,ztb.合同签订日期, zb.中标时间  from 设计出图记录表 sj
                             left join 招投标台账表 ztb on sj.工程编码 = ztb.工程编号
                             left join 招标台账表 zb on zb.项目编号 = ztb.招标编号
                             where sj.工程编码 = '" + SqlValue(projectNo) + "' ";

            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg += errMsg;
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                flowModel item = new flowModel();
                // Each date is written as year/month/day without leading zeros, so month 3, day 5
                // ends in /3/5. DBNull becomes an empty string, and a non-date value makes
                // Convert.ToDateTime throw, which nothing in this method catches.
                item.委托日期 = row["委托日期"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["委托日期"]).ToString("yyyy/M/d");
                item.送审日期 = row["送审日期"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["送审日期"]).ToString("yyyy/M/d");
                item.出图日期 = row["出图日期"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["出图日期"]).ToString("yyyy/M/d");
                // 变更日期 is read from the 变更附件 column and converted as a date, so that column has to
                // hold date values for this line to succeed.
                item.变更日期 = row["变更附件"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["变更附件"]).ToString("yyyy/M/d");
                item.是否有危大作业 = DBTool.ToString(row["危大工程情况"]);
                item.分包合同签订 = row["合同签订日期"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["合同签订日期"]).ToString("yyyy/M/d");
                item.中标时间 = row["中标时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["中标时间"]).ToString("yyyy/M/d");
                list.Add(item);
            }
            return list;
        }

        public List<YhzgModel> GetYhzgList(string projectName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<YhzgModel> list = new List<YhzgModel>();
            // Filters on project name rather than project code. The left join keeps events that
            // have no 工单流程状态表 row, and those come back with an empty 流程名称.
            string sql = @"select yh.工单编号, yh.事件编号, 流程名称, 工程名称 from 隐患上报事件表 yh left join 工单流程状态表 lc on yh.事件编号 = lc.事件编号 where 工程名称 = '" + SqlValue(projectName) + "' ";

            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg += errMsg;
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                YhzgModel item = new YhzgModel();
                item.flowName = DBTool.ToString(row["流程名称"]);
                item.eventNo = DBTool.ToString(row["事件编号"]);
                string flowName = DBTool.ToString(row["流程名称"]);
                string workEventId = DBTool.ToString(row["工单编号"]);
                string eventId = DBTool.ToString(row["事件编号"]);
                // Each row triggers its own YHOper.GetProjectInfo lookup with that row's 工单编号,
                // 流程名称 and 事件编号, on top of the list query itself.
                YHOper oper = new YHOper();
                item.data = oper.GetProjectInfo(workEventId, flowName, eventId);
                list.Add(item);
            }
            return list;
        }
        public List<XJModel> GetInspectList(string projectNo, string department, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<XJModel> list = new List<XJModel>();
            //"img", "des", "report", "time", "times", "type"
            string sql = @"select xj.现场照片, xj.现场描述, xj.巡检人, xj.巡检时间, b.工程状态 from 日常巡检记录表 xj
                             left join 工程台账表 b on xj.工程编码 = b.工程编码
                             where xj.工程编码 = '" + SqlValue(projectNo) + "' ";
           
            if (!string.IsNullOrWhiteSpace(department))
            {
                // A comma list becomes an OR group, so A,B gives (巡检部门 = 'A' or 巡检部门 = 'B').
                // Pieces are not trimmed: 'A, B' looks for ' B', and a trailing comma adds a match
                // on an empty department.
                if (department.Contains(','))
                {
                    List<string> db = new List<string>();
                    for (int i = 0; i < department.Split(',').Length; i++)
                    {
                        db.Add(" 巡检部门 = '" + SqlValue(department.Split(',')[i]) + "'");
                    }
                    sql += " and (" + string.Join(" or ", db.ToArray()) + ")";
                }
                else
                {
                    sql += " and 巡检部门 = '" + SqlValue(department) + "'";
                }
            }
            // Sorting is added only when both parts are given and IsSafeOrderBy passes; otherwise
            // the query runs unsorted and nothing is reported. direction is appended exactly as
            // given, so ' DESC ' passes the check and is used with its spaces.
            if (!string.IsNullOrWhiteSpace(sortFields) && !string.IsNullOrWhiteSpace(direction) && IsSafeOrderBy(sortFields, direction))
            {
                sql += " order by " + sortFields + " " + direction + " ";
            }
            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg += errMsg;
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                XJModel item = new XJModel();
                item.img = DBTool.ToString(row["现场照片"]);
                item.des = DBTool.ToString(row["现场描述"]);
                item.report = DBTool.ToString(row["巡检人"]);//上报人
                // time keeps the full timestamp on a 24-hour clock, while times keeps only the
                // date, written with 年月日 and no leading zeros.
                item.time = row["巡检时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["巡检时间"]).ToString("yyyy-M-d HH:mm:ss");
                item.times = row["巡检时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(row["巡检时间"]).ToString("yyyy年M月d日");
                item.type = DBTool.ToString(row["工程状态"]);
                list.Add(item);
            }
            return list;
        }

        public List<NameModel> GetProjectName(string projectNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<NameModel> list = new List<NameModel>();
            // Returns one NameModel per matching ledger row. An unknown code gives an empty list
            // with status 0000.
            string sql = @"select 工程名称  from 工程台账表 where 工程编码 = '" + SqlValue(projectNo) + "' ";

            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg += errMsg;
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                NameModel item = new NameModel();
                item.name = DBTool.ToString(row["工程名称"]);
                list.Add(item);
            }
            return list;
        }

        private static string SqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Accepts a direction of asc or desc in any case, with or without surrounding spaces. Sort
        /// text may contain only letters, digits, _, ., comma, space and square brackets.
        /// char.IsLetterOrDigit also admits CJK characters, so xj.巡检时间 passes; "name desc" passes,
        /// while a;b fails on the semicolon.
        /// </summary>
        private static bool IsSafeOrderBy(string sortFields, string direction)
        {
            string dir = direction.Trim().ToLower();
            if (dir != "asc" && dir != "desc")
            {
                return false;
            }
            foreach (char ch in sortFields)
            {
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.' && ch != ',' && ch != ' ' && ch != '[' && ch != ']')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
