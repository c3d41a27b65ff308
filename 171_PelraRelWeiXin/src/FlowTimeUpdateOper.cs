/*
 * Rewrites the recorded times of work orders in the flow database. FlowTimeUpdate takes a
 * comma-separated list of times for each case. It writes that list into the per-node flow log
 * (LANDFLOWGLOB), then the case record (FLOW_CASEINFO), then the linked application rows.
 * CaseFormTimeUpdate instead reads the earliest completion time of named flow nodes and copies its
 * date into the matching form fields. It also moves construction reports that predate the start of
 * construction. All SQL is built as text, and every value is passed through SqlText before it is
 * placed inside quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace PelraRel_WeiXin
{
    public class FlowTimeUpdateOper
    {
        /// <summary>
        /// An exception for one item is caught and appended to errMsg as "caseNo:message", with no
        /// separator between items, and the loop then moves on to the next item.
        /// </summary>
        internal static Status FlowTimeUpdate(List<FlowTimeItem> items)
        {
            var status = new Status();

            foreach (var item in items)
            {
                var caseNo = item.caseNo;
                try
                {
                    // With "A,B,C", time0 is A and time1 is C. With "A,B,0", the trailing "0"
                    // marks that there is no end time, so time1 falls back to B. A list with a
                    // single entry throws on a negative index, and that is only recorded as an
                    // error.
                    string[] arr = item.timestrs.Split(',');
                    string time0 = arr[0];
                    string time1 = arr[arr.Length - 1];
                    if (time1 == "0")
                    {
                        time1 = arr[arr.Length - 2];
                    }
                    // The log update runs first and receives the whole array, including any
                    // trailing "0"; the case and report updates receive only the two end points.
                    UpdateLogTime(caseNo, arr);
                    UpdateCaseTime(caseNo, time0, time1);
                    UpdateReoprtTime(caseNo, time0, time1);
                }
                catch(Exception ex)
                {
                    status.errMsg += (caseNo + ":" + ex.Message);
                }
            }

            return status;
        }

        /// <summary>
        /// Exceptions are not caught here, so a failing case number propagates to the caller and
        /// the remaining numbers are skipped.
        /// </summary>
        internal static Status CaseFormTimeUpdate(string casenos)
        {
            var status = new Status();
            string[] arr = casenos.Split(',');
            foreach (var caseNo in arr)
            {
                UpdateCaseFormTime(caseNo);
            }

            return status;
        }

        /// <summary>
        /// SQL 字符串字面量转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; null is
            // returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 配置已办结表单的时间
        /// </summary>
        private static void UpdateCaseFormTime(string caseNo)
        {
            // Each node contributes its earliest completion time. Only the date part (the text
            // before the first space) is passed on, and UpdateDoneFormTime keeps the existing time
            // of day of each field.
            string time = GetDoneTime(caseNo, "勘察设计");

            if (!string.IsNullOrWhiteSpace(time))
            {
                //设置勘察时间
                //勘察设计点填：勘察时间、设计时间、校对
                string date = time.Split(' ')[0];
                UpdateDoneFormTime("户表报装勘察设计表", caseNo, "勘察时间", date);
                UpdateDoneFormTime("户表报装勘察设计表", caseNo, "设计时间", date);
                UpdateDoneFormTime("户表报装勘察设计表", caseNo, "校对时间", date);
            }

            time = GetDoneTime(caseNo, "设计文件审核");
            if (!string.IsNullOrWhiteSpace(time))
            {
                //设置审核时间
                string date = time.Split(' ')[0];
                UpdateDoneFormTime("户表报装勘察设计表", caseNo, "审核时间", date);
            }
            
            var hetongTime = GetDoneTime(caseNo, "施工合同");
            if (!string.IsNullOrWhiteSpace(hetongTime))
            {
                //设置合同签订时间、合同制定时间
                string date = hetongTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装合同", caseNo, "合同签订时间", date);
                UpdateDoneFormTime("户表报装合同", caseNo, "合同制定时间", date);
            }

            // Touches only the three construction tables, none of which is written by the other
            // steps here.
            HandSG(caseNo);

            var shoufeiTime = GetDoneTime(caseNo, "客户收费");
            if (!string.IsNullOrWhiteSpace(shoufeiTime))
            {
                //设置收费时间
                string date = shoufeiTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装结算表", caseNo, "收费时间", date);
            }

            var baibiaoTime = GetDoneTime(caseNo, "安装水表");
            if (!string.IsNullOrWhiteSpace(baibiaoTime))
            {
                //设置水表安装汇报时间
                string date = baibiaoTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装装表意见表", caseNo, "水表安装汇报时间", date);
            }

            var zhuangbiaoTime = GetDoneTime(caseNo, "装表审核");
            if (!string.IsNullOrWhiteSpace(zhuangbiaoTime))
            {
                //设置装表审核时间
                string date = zhuangbiaoTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装装表意见表", caseNo, "装表审核时间", date);
            }


            //立户审核时间
            var liHuTime = GetDoneTime(caseNo, "立户审核");
            if (!string.IsNullOrWhiteSpace(liHuTime))
            {
                //设置装表营业审核时间
                string date = liHuTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装装表意见表", caseNo, "装表营业审核时间", date);
            }


            //验收时间
            var yanshouTime = GetDoneTime(caseNo, "竣工验收");
            if (!string.IsNullOrWhiteSpace(yanshouTime))
            {
                //设置验收时间、竣工图挂接时间、点线表上传时间
                string date = yanshouTime.Split(' ')[0];
                UpdateDoneFormTime("户表报装验收表", caseNo, "验收时间", date);
                UpdateDoneFormTime("户表报装验收表", caseNo, "竣工图挂接时间", date);
                UpdateDoneFormTime("户表报装验收表", caseNo, "点线表上传时间", date);
            }
        }

        /// <summary>
        /// 施工过程、施工进度、施工监管的时间设为施工(正在执行)的时间点开始
        /// </summary>
        private static void HandSG(string caseNo)
        {
            // Construction start is the earliest 承办时间 among the completed 施工 node records; when
            // there is none, there is nothing to align the reports to.
            string sgStartTime = GetDoingTime(caseNo, "施工");
            if (string.IsNullOrWhiteSpace(sgStartTime))
            {
                return;
            }
            HandSGStart("户表报装施工过程表", caseNo, sgStartTime);
            HandSGStart("户表报装施工进度表", caseNo, sgStartTime);
            HandSGStart("户表报装施工监管表", caseNo, sgStartTime);
        }

        /// <summary>
        /// Every row of the table for this case whose 上报时间 is earlier than the start gets a new
        /// value 10 to 19 minutes after the start, because Random.Next excludes the upper bound.
        /// Each row draws its own offset.
        /// </summary>
        private static void HandSGStart(string table, string caseNo, string sgStartTime)
        {
            string sql = "select * from " + table + " where 上报时间<'" + SqlText(sgStartTime) + "' and 工单编号='" + SqlText(caseNo) + "'";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                return;
            }
            // DateTime.Parse uses the current culture, so sgStartTime must be in a form it
            // accepts; a parse failure throws out of CaseFormTimeUpdate, where nothing catches it.
            var dtSgStart = DateTime.Parse(sgStartTime);
            foreach (DataRow dr in dt.Rows)
            {
                var sgTime = dtSgStart.AddMinutes(
                    new Random().Next(10, 20)).ToString(
                    "yyyy-MM-dd HH:mm:ss");

                int ID = DBTool.ToInt(dr["ID"]);
                string updateSql = string.Format("update {0} set 上报时间='{1}' where ID={2}",
                        table, sgTime, ID);
                DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
            }
        }

        /// <summary>
        /// Only a field that already holds a value is changed, and every row with this case number
        /// gets the same value. If the old value splits on spaces into exactly two parts, its
        /// second part is kept: old "X 08:15:00" with date "Y" becomes "Y 08:15:00". An old value
        /// without a time part is replaced by the bare date.
        /// </summary>
        private static void UpdateDoneFormTime(string caseTable, string caseNo, string field, string date)
        {
            string sql = "select " + field + " from " + caseTable + " where 工单编号='" + SqlText(caseNo) + "'";
            var time = DatabaseHelper.Instance.ExecuteScalar(sql);
            var strTime = DBTool.ToString(time); 
            if (!string.IsNullOrWhiteSpace(strTime))
            {
                if (strTime.Split(' ').Length == 2)
                {
                    date = date + " " + strTime.Split(' ')[1];
                }
                string updateSql = "update " + caseTable + " set " + field + "='" + SqlText(date) + @"'
                                      where 工单编号='" + SqlText(caseNo) + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
            }
        }

        /// <summary>
        /// Returns the earliest non-empty 办结时间 for the named node of flow 22 in this case; callers
        /// treat a blank result as meaning the node is not done.
        /// </summary>
        private static string GetDoneTime(string caseNo, string nodeName)
        {
            //根据节点名称查询，北海户表和老户表的节点ID不一样
            string sql = @"select top(1) 办结时间 from LANDFLOWGLOB where 活动ID in (
                                select 活动ID from [FLOWNODE]  where [节点名称]='" + SqlText(nodeName) +@"' and 流程ID=22
                                ) and 案件编号='" + SqlText(caseNo) + @"' and (办结时间 is not null and 办结时间<>'') order by 办结时间 asc";

            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
        }

        /// <summary>
        /// Only completed records count, and of those the earliest 承办时间 is returned.
        /// </summary>
        private static string GetDoingTime(string caseNo, string nodeName)
        {
            string sql = @"select min(承办时间) from LANDFLOWGLOB where 活动ID in (
                                select 活动ID from [FLOWNODE]  where [节点名称]='" + SqlText(nodeName) + @"' and 流程ID=22
                                ) and 案件编号='" + SqlText(caseNo) + @"' and (办结时间 is not null and 办结时间<>'')";
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
        }

        /// <summary>
        /// 配置工单元数据的起始时间、办结时间
        /// </summary>
        private static void UpdateCaseTime(string caseNo, string v1, string v2)
        {
            // The start time is replaced only where the record already has one. The same holds for
            // the end time below, which is skipped entirely when v2 is "0".
            string sql = @"update FLOW_CASEINFO set [开始时间]='" + SqlText(v1) + @"'
                            where [案件编号]='" + SqlText(caseNo) + @"' and (开始时间 is not null and 开始时间<>'')";
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if ("0" != v2)
            {
                string sql2 = @"update FLOW_CASEINFO set [办结时间]='" + SqlText(v2) + @"'
                            where [案件编号]='" + SqlText(caseNo) + @"' and (办结时间 is not null and 办结时间<>'')";
                DatabaseHelper.Instance.ExecuteNonQuery(sql2);
            }
        }

        /// <summary>
        /// Sets the report and update times on every application row whose 事件编号 is linked to this
        /// case through 工单流程状态表. time0 is the first list entry and time1 is the last real end time.
        /// </summary>
        private static void UpdateReoprtTime(string caseNo, string time0, string time1)
        {
            string sql = @"update 户表报装申请 set 上报时间='"+SqlText(time0)+@"',更新时间='"+SqlText(time1)+@"'
                            where 事件编号 in (select 事件编号 from [工单流程状态表] where 工单编号='"+SqlText(caseNo)+@"')";
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Walks the case's log backwards along PRESTEP links and assigns the list's times from the
        /// end. The last time closes the newest step, and each consecutive pair (arr[i-1], arr[i])
        /// becomes the start and end of one earlier step. At least two entries are needed.
        /// </summary>
        private static void UpdateLogTime(string caseNo, string[] timeArr)
        {
            //获取节点列表
            string sql = @"select * from [LANDFLOWGLOB] where 案件编号='" + SqlText(caseNo) + @"'";
            // This snapshot is taken before any update, and the backward walk reads its PRESTEP
            // links, so the links used are those stored before this call.
            var dtNodes = DatabaseHelper.Instance.ExecuteDataTable(sql);

            string sql2 = @"select PRESTEP from [LANDFLOWGLOB] where 案件编号='" + SqlText(caseNo) + @"' order by 承办时间 desc";
            // The PRESTEP of the row with the latest 承办时间 identifies the newest step; rows whose
            // PRESTEP equals it are treated as that step.
            var id0 = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql2));
            //最后一时间
            string timeLast = timeArr[timeArr.Length - 1];
            if (timeLast != "0")
            {
                string updateSql = string.Format(@"update LANDFLOWGLOB set 办结时间='{0}'
                where PRESTEP={1} and 案件编号='{2}'", SqlText(timeLast), id0, SqlText(caseNo));
                DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
            }
            //倒数第二个时间
            string time0 = timeArr[timeArr.Length - 2];
            string updateSql0 = string.Format(@"update LANDFLOWGLOB set [承办时间]='{0}'
                where PRESTEP={1} and 案件编号='{2}'", SqlText(time0), id0, SqlText(caseNo));
            DatabaseHelper.Instance.ExecuteNonQuery(updateSql0);

            //倒数第3个
            for (int i = timeArr.Length - 2; i > 0; )
            {
                string time1 = timeArr[i];
                i--;
                string time2 = timeArr[i];
                string updateSqli = string.Format(@"update LANDFLOWGLOB set 承办时间='{0}',办结时间='{1}'
                                   where ID0={2} and 案件编号='{3}'",
                    SqlText(time2), SqlText(time1), id0, SqlText(caseNo));
                DatabaseHelper.Instance.ExecuteNonQuery(updateSqli);

                //更新当前活动ID					
                var rows = dtNodes.Select(string.Format("ID0={0}", id0));
                // If no row has ID0 = id0, id0 stays the same and the next pair is written to that
                // same row again.
                if (rows != null && rows.Length != 0)
                {
                    id0 = DBTool.ToInt(rows[0]["PRESTEP"]);
                }
            }
        }
    }
} 
