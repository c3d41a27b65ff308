/*
 * Computes per-user, per-node workflow statistics from DataTables the caller has already loaded.
 * It also offers logical deletion and two list or update operations on a failure table.
 * CalDoingDays measures handling time in days and skips Saturdays and Sundays. The on-time and
 * overdue methods apply node-specific day limits, or a planned date for two nodes. They add each
 * counted case number to a caller-owned dictionary keyed "<node>及时数" or "<node>超期数".
 * GetDeptOverTimeCaseData totals fields carrying those same suffixes per department. The
 * survey/design group methods judge the three nodes 现场勘察, 设计图纸 and 勘察资料 together against a
 * combined seven-day limit.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using CityServer.LogManager;
using System.Data;
using System.Linq;
using TelnoDex;
using System.Web.UI.WebControls;
using Robot;
using Peldavia.MapGISCitySvr.Lawer;
using Newtonsoft.Json;

namespace CityServer.Maintenance.LORROVEX
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// 按时办结
        /// </summary>
        public List<FlowNodeHandleNub> GetFlowNodeHandleOnTimeNub(string userID, string nodeName, DataTable dtCase, Dictionary<string, List<string>> dictionary)
        {
            // Returns the finished steps of one user at one node that stayed within that node's
            // limit.
            DataRow[] rows = null;
            List<FlowNodeHandleNub> listFlowNodeHandle = new List<FlowNodeHandleNub>();
            // The dictionary must already contain this key; otherwise the indexer below throws
            // KeyNotFoundException.
            string flowtName = nodeName + "及时数";
            try
            {
                // Only completed rows are selected: both 已办事件 and 办结时间 must be set. A filter that
                // throws is caught, rows stays null, and an empty list is returned.
                rows = dtCase.Select(" 承办人ID = '" + userID + "' and 节点名称 = '" + nodeName + "' and 已办事件 is not null and 办结时间 is not null");
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            if (rows != null && rows.Length > 0)
            {

                foreach (var row in rows)
                {
                    //节点完成时间
                    DateTime doneTime = Convert.ToDateTime(row["办结时间"]);
                    //计算时长
                    double getDoingDays = CalDoingDays(DBTool.ToString(row["承办时间"]), DBTool.ToString(row["办结时间"]));
                    // Limits are in weekend-excluded days from CalDoingDays, and a row is dropped
                    // only when it exceeds its limit. Example: 设计院派工 at 0.5 days is on time, and
                    // 0.6 days is not. A node not listed here has no limit, so all of its finished
                    // rows count.
                    if (nodeName == "设计院派工")
                    {
                        if (getDoingDays > 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二次加压确认")
                    {
                        if (getDoingDays > 3)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "图纸审核")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "分中心项目审核")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "经营科预算审核")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "客服部合同审核")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "中型合同审核")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "大型合同审核")
                    {
                        if (getDoingDays > 2)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "通知缴费")
                    {
                        if (getDoingDays > 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "施工派工")
                    {
                        if (getDoingDays > 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "竣工资料审核")
                    {
                        if (getDoingDays > 21)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "用户结算")
                    {
                        if (getDoingDays > 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二供验收")
                    {
                        if (getDoingDays > 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "管网测量审核")
                    {
                        if (getDoingDays > 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "项目验收")
                    {
                        if (getDoingDays > 5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "工程结算")
                    {
                        if (getDoingDays > 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "财务结算")
                    {
                        if (getDoingDays > 15)
                        {
                            continue;
                        }
                    }
                    // For 施工 the completion time is compared with the end of the planned end date,
                    // widened to 23:59:59. A row with no planned end date counts as on time.
                    if (nodeName == "施工")
                    {
                        string endTimeStr = DBTool.ToString(row["施工计划结束时间"]);
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime > Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    // 现场勘察 uses the same end-of-day comparison, but against the expected design
                    // completion date.
                    if (nodeName == "现场勘察")
                    {
                        string endTimeStr = DBTool.ToString(row["预计设计完成时间"]);
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime > Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    // 办理时长 is in plain calendar days rounded to two decimals, unlike the
                    // weekend-excluded value used for the test. Example: received Friday 18:00 and
                    // done Monday 06:00 give 2.5 here but about 0.5 from CalDoingDays.
                    var tmp = new FlowNodeHandleNub();
                    tmp.工单编号 = DBTool.ToString(row["案件编号"]);
                    tmp.受理号 = DBTool.ToString(row["受理号"]);
                    tmp.承办节点 = DBTool.ToString(row["节点名称"]);
                    tmp.承办时间 = DBTool.ToString(row["承办时间"]);
                    tmp.移交时间 = DBTool.ToString(row["办结时间"]);
                    var received = Convert.ToDateTime(row["承办时间"]);
                    tmp.办理时长 = DBTool.ToString(Math.Round((doneTime - received).TotalDays, 2));
                    listFlowNodeHandle.Add(tmp);
                    // A case is added to the dictionary once, even when it has several qualifying
                    // rows.
                    if (!dictionary[flowtName].Contains(tmp.工单编号))
                    {
                        dictionary[flowtName].Add(tmp.工单编号);
                    }
                }
            }

            return listFlowNodeHandle;
        }

        /// <summary>
        /// 计算节点处理业务天数，不含双休日
        /// </summary>
        /// <returns></returns>
        private double CalDoingDays(string doingTimeStr, string doneTimeStr)
        {
            // An empty completion time means the step is still open, so it is measured up to the
            // current time.
            DateTime doneTime = string.IsNullOrWhiteSpace(doneTimeStr) ? DateTime.Now : Convert.ToDateTime(doneTimeStr);
            DateTime doingTime = Convert.ToDateTime(doingTimeStr);
            double getDoingDays = 0;
            // The loop walks forward one day at a time, and a completion time at or before the
            // start yields 0. Example: Friday 18:00 to Monday 06:00 adds about 0.25 for Friday,
            // skips both weekend days and adds 0.25 for Monday, about 0.5 in total.
            while (doneTime > doingTime)
            {
                //如果doingTime是周六或者周日则+1天变为00:00:00点开始
                if (doingTime.DayOfWeek == DayOfWeek.Saturday || doingTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    // A weekend day adds nothing; counting resumes at midnight of the next day.
                    doingTime = doingTime.AddDays(1);
                    doingTime = new DateTime(doingTime.Year, doingTime.Month, doingTime.Day);
                }
                else
                {
                    //计算今天的截止时间
                    DateTime getEndToday = new DateTime(doingTime.Year, doingTime.Month, doingTime.Day, 23, 59, 59);
                    if (doneTime < getEndToday)
                    {
                        getEndToday = doneTime;
                    }
                    //天数统计相加
                    getDoingDays += (getEndToday - doingTime).TotalDays;
                    //+1天，并设置为00:00:00时刻
                    doingTime = doingTime.AddDays(1);
                    // Every later day starts at midnight, so only the first day is partial at its
                    // start.
                    doingTime = new DateTime(doingTime.Year, doingTime.Month, doingTime.Day);
                }
            }
            return getDoingDays;

        }

        /// <summary>
        /// 获取超期办理
        /// </summary>
        /// <returns></returns>
        public List<FlowNodeHandleNub> GetFlowNodeHandleOverTimeNub(string userID, string nodeName, DataTable dtCase, DataTable dtDoing, Dictionary<string, List<string>> dictionary)
        {
            DataRow[] rows = null;
            DataRow[] rows2 = null;
            List<FlowNodeHandleNub> listFlowNodeHandle = new List<FlowNodeHandleNub>();
            // Overdue cases are recorded under "<node>超期数", which must already exist in the
            // dictionary.
            string flowtName = nodeName + "超期数";
            try
            {
                // Finished rows come from dtCase, and still-open rows come from dtDoing matched on
                // 活动名称. If the first Select throws, rows2 also stays null.
                rows = dtCase.Select(" 承办人ID = '" + userID + "' and 节点名称 = '" + nodeName + "' and 已办事件 is not null and 办结时间 is not null");
                rows2 = dtDoing.Select(" 承办人ID = '" + userID + "' and 活动名称 = '" + nodeName + "'");
            }
            catch
            {
            }
            if (rows != null && rows.Length > 0)
            {

                foreach (var row in rows)
                {
                    //节点完成时间
                    DateTime doneTime = Convert.ToDateTime(row["办结时间"]);
                    //计算时长
                    double getDoingDays = CalDoingDays(DBTool.ToString(row["承办时间"]), DBTool.ToDateString(doneTime));
                    // These are the on-time limits with the opposite test: a row within its limit
                    // is skipped. A node not listed here is never skipped, so all of its finished
                    // rows come back as overdue.
                    if (nodeName == "设计院派工")
                    {
                        if (getDoingDays <= 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二次加压确认")
                    {
                        if (getDoingDays <= 3)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "图纸审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "分中心项目审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "经营科预算审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "客服部合同审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "中型合同审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "大型合同审核")
                    {
                        if (getDoingDays <= 2)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "通知缴费")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "施工派工")
                    {
                        if (getDoingDays <= 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "竣工资料审核")
                    {
                        if (getDoingDays <= 21)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "用户结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二供验收")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "管网测量审核")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "项目验收")
                    {
                        if (getDoingDays <= 5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "工程结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "财务结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    // A 施工 row without a planned end date is not treated as overdue, and on-time
                    // counting does count it.
                    if (nodeName == "施工")
                    {
                        string endTimeStr = DBTool.ToString(row["施工计划结束时间"]);
                        if (string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            continue;
                        }
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime <= Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    if (nodeName == "现场勘察")
                    {
                        string endTimeStr = DBTool.ToString(row["预计设计完成时间"]);
                        if (string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            continue;
                        }
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime <= Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    var tmp = new FlowNodeHandleNub();
                    tmp.工单编号 = DBTool.ToString(row["案件编号"]);
                    tmp.受理号 = DBTool.ToString(row["受理号"]);
                    tmp.承办节点 = DBTool.ToString(row["节点名称"]);
                    tmp.承办时间 = DBTool.ToString(row["承办时间"]);
                    tmp.移交时间 = DBTool.ToString(row["办结时间"]);
                    var received = Convert.ToDateTime(row["承办时间"]);
                    tmp.办理时长 = DBTool.ToString(Math.Round((doneTime - received).TotalDays, 2));
                    listFlowNodeHandle.Add(tmp);
                    if (!dictionary[flowtName].Contains(tmp.工单编号))
                    {
                        dictionary[flowtName].Add(tmp.工单编号);
                    }
                }
            }
            // Open steps are measured from the receiving time to now.
            if (rows2 != null && rows2.Length > 0)
            {
                foreach (var row2 in rows2)
                {
                    //节点未完成，以当前时间计算
                    DateTime doneTime = DateTime.Now;
                    //计算时长
                    double getDoingDays = CalDoingDays(DBTool.ToString(row2["承办时间"]), DBTool.ToDateString(doneTime));
                    if (nodeName == "设计院派工")
                    {
                        if (getDoingDays <= 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二次加压确认")
                    {
                        if (getDoingDays <= 3)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "图纸审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "分中心项目审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "经营科预算审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "客服部合同审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "中型合同审核")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "大型合同审核")
                    {
                        if (getDoingDays <= 2)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "通知缴费")
                    {
                        if (getDoingDays <= 1)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "施工派工")
                    {
                        if (getDoingDays <= 0.5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "竣工资料审核")
                    {
                        if (getDoingDays <= 21)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "用户结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "二供验收")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "管网测量审核")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "项目验收")
                    {
                        if (getDoingDays <= 5)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "工程结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "财务结算")
                    {
                        if (getDoingDays <= 15)
                        {
                            continue;
                        }
                    }
                    if (nodeName == "施工")
                    {
                        string endTimeStr = DBTool.ToString(row2["施工计划结束时间"]);
                        if (string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            continue;
                        }
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime <= Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    if (nodeName == "现场勘察")
                    {
                        string endTimeStr = DBTool.ToString(row2["预计设计完成时间"]);
                        if (string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            continue;
                        }
                        if (!string.IsNullOrWhiteSpace(endTimeStr))
                        {
                            if (doneTime <= Convert.ToDateTime(DBTool.ToDateString(endTimeStr, "yyyy-MM-dd") + " 23:59:59"))
                            {
                                continue;
                            }
                        }
                    }
                    var tmp = new FlowNodeHandleNub();
                    tmp.工单编号 = DBTool.ToString(row2["案件编号"]);
                    tmp.受理号 = DBTool.ToString(row2["受理号"]);
                    // Open steps take the node name from 活动名称. They have no transfer time or
                    // duration, so both are left empty.
                    tmp.承办节点 = DBTool.ToString(row2["活动名称"]);
                    tmp.承办时间 = DBTool.ToString(row2["承办时间"]);
                    tmp.移交时间 = "";
                    tmp.办理时长 = "";
                    listFlowNodeHandle.Add(tmp);

                    if (!dictionary[flowtName].Contains(tmp.工单编号))
                        dictionary[flowtName].Add(tmp.工单编号);
                }
            }
            return listFlowNodeHandle;
        }
        /// <summary>
        /// 按时办结现场 勘察资料 设计图纸
        /// </summary>
        public List<FlowNodeHandleNub> GetManyNodeHandleOnTimeNub(string userID, string nodeName, DataTable dtCase, out int nub)
        {
            // nub counts cases, not rows, whose three survey/design nodes together took at most
            // seven days.
            nub = 0;
            DataRow[] rows = null;
            DataTable dt = null;
            //存放现场勘察 设计图纸 勘察资料申请号
            List<string> waibulist = new List<string>();
            List<FlowNodeHandleNub> listFlowNodeHandle = new List<FlowNodeHandleNub>();
            try
            {
                // All rows of the three nodes for this user are taken, whether finished or still
                // open.
                rows = dtCase.Select(" 承办人ID = '" + userID + "' and 节点名称 in ('现场勘察','设计图纸','勘察资料')");
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            if (rows != null && rows.Length > 0)
            {
                // The matches are copied into a standalone table with the same schema. The
                // per-case Select below then searches only this user's rows.
                dt = rows[0].Table.Clone();
                foreach (DataRow obj in rows)
                {
                    dt.Rows.Add(obj.ItemArray);
                    // Only cases that reached 勘察资料 are judged. A case with two such rows is listed
                    // twice and is evaluated and counted twice.
                    if (DBTool.ToString(obj["节点名称"]) == "勘察资料")
                    {
                        waibulist.Add(DBTool.ToString(obj["案件编号"]));
                    }
                }

            }
            // When no rows matched, waibulist is empty, and the short-circuit keeps the null dt
            // from being touched.
            if (waibulist.Count > 0 && dt.Rows.Count > 0)
            {
                for (int j = 0; j < waibulist.Count; j++)
                {
                    DataRow[] rows2 = null;
                    try
                    {
                        // The case number is placed inside a quoted filter literal on the copied
                        // table.
                        rows2 = dt.Select(" 案件编号 = '" + waibulist[j] + "'");
                    }
                    catch
                    {
                    }
                    if (rows2 != null && rows2.Length > 0)
                    {
                        double getDoingDays = 0;
                        // Open steps are counted up to now. Example: 现场勘察 3.2, 设计图纸 2.5 and 勘察资料
                        // 1.0 sum to 6.7, so nub rises by 1 and all three rows are returned.
                        foreach (DataRow row in rows2)
                        {
                            //计算时长
                            getDoingDays += CalDoingDays(DBTool.ToString(row["承办时间"]), DBTool.ToString(row["办结时间"]));
                        }
                        if (getDoingDays <= 7)
                        {
                            nub = nub + 1;
                            foreach (DataRow row in rows2)
                            {
                                var tmp = new FlowNodeHandleNub();
                                // Records here carry 受理号 but leave 工单编号 unset.
                                tmp.受理号 = DBTool.ToString(row["受理号"]);
                                tmp.承办节点 = DBTool.ToString(row["节点名称"]);
                                tmp.承办时间 = DBTool.ToString(row["承办时间"]);
                                tmp.移交时间 = DBTool.ToString(row["办结时间"]);
                                //节点完成时间，如果为空则为当前时间
                                string doneTime = DBTool.ToString(row["办结时间"]);
                                // The displayed duration is in calendar days, measured up to now
                                // when the step has no completion time.
                                DateTime doneTimeOper = string.IsNullOrWhiteSpace(doneTime) ? DateTime.Now : Convert.ToDateTime(doneTime);
                                //办理时长
                                tmp.办理时长 = DBTool.ToString(Math.Round((doneTimeOper - Convert.ToDateTime(row["承办时间"])).TotalDays, 2));
                                listFlowNodeHandle.Add(tmp);
                            }
                        }
                    }
                }
            }

            return listFlowNodeHandle;
        }
        /// <summary>
        /// 超期办结现场 勘察资料 设计图纸
        /// </summary>
        public List<FlowNodeHandleNub> GetManyNodeHandleOverTimeNub(string userID, string nodeName, DataTable dtCase, out int nub)
        {
            // Mirror of the on-time group method. It counts cases whose combined weekend-excluded
            // days exceed seven.
            nub = 0;
            DataRow[] rows = null;
            DataTable dt = null;
            //存放现场勘察 设计图纸 勘察资料申请号
            List<string> waibulist = new List<string>();
            List<FlowNodeHandleNub> listFlowNodeHandle = new List<FlowNodeHandleNub>();
            try
            {
                rows = dtCase.Select(" 承办人ID = '" + userID + "' and 节点名称 in ('现场勘察','设计图纸','勘察资料')");
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            if (rows != null && rows.Length > 0)
            {
                // The same copy-then-filter approach as the on-time group method.
                dt = rows[0].Table.Clone();
                foreach (DataRow obj in rows)
                {
                    dt.Rows.Add(obj.ItemArray);
                    if (DBTool.ToString(obj["节点名称"]) == "勘察资料")
                    {
                        waibulist.Add(DBTool.ToString(obj["案件编号"]));
                    }
                }

            }
            if (waibulist.Count > 0 && dt.Rows.Count > 0)
            {
                for (int j = 0; j < waibulist.Count; j++)
                {
                    DataRow[] rows2 = null;
                    try
                    {
                        rows2 = dt.Select(" 案件编号 = '" + waibulist[j] + "'");
                    }
                    catch
                    {
                    }
                    if (rows2 != null && rows2.Length > 0)
                    {
                        double getDoingDays = 0;
                        foreach (DataRow row in rows2)
                        {
                            //计算时长
                            getDoingDays += CalDoingDays(DBTool.ToString(row["承办时间"]), DBTool.ToString(row["办结时间"]));
                        }
                        // Example: sums of 4.0, 2.5 and 1.0 give 7.5, so the case is overdue. A
                        // sum of exactly 7 is on time.
                        if (getDoingDays > 7)
                        {
                            nub = nub + 1;
                            foreach (DataRow row in rows2)
                            {
                                var tmp = new FlowNodeHandleNub();
                                tmp.受理号 = DBTool.ToString(row["受理号"]);
                                tmp.承办节点 = DBTool.ToString(row["节点名称"]);
                                tmp.承办时间 = DBTool.ToString(row["承办时间"]);
                                tmp.移交时间 = DBTool.ToString(row["办结时间"]);
                                // Unlike the on-time group method, the overdue records also carry
                                // 工单编号.
                                tmp.工单编号 = DBTool.ToString(row["案件编号"]);
                                //节点完成时间，如果为空则为当前时间
                                string doneTime = DBTool.ToString(row["办结时间"]);
                                DateTime doneTimeOper = string.IsNullOrWhiteSpace(doneTime) ? DateTime.Now : Convert.ToDateTime(doneTime);
                                //办理时长
                                tmp.办理时长 = DBTool.ToString(Math.Round((doneTimeOper - Convert.ToDateTime(row["承办时间"])).TotalDays, 2));
                                listFlowNodeHandle.Add(tmp);
                            }
                        }
                    }
                }
            }
            return listFlowNodeHandle;
        }
        /// <summary>
        /// 根据部门获取部门超期案件数
        /// </summary>
        public List<DeptOverTimeCase> GetDeptOverTimeCaseData(string group, string dateFrom, string dateTo, out string statuCode, out string errMsg)
        {
            // statuCode and errMsg are filled by GetOverTimeCaseData on each pass.
            statuCode = "0000";
            errMsg = "";
            int sum_caseNumber = 0;//及时件总和
            int sum_OverTimeCaseNumber = 0;//超时件总和
            List<DeptOverTimeCase> list = new List<DeptOverTimeCase>();
            // group is a comma-separated list of department names, and each one gets its own row.
            string[] arrGroup = group.Split(',');
            foreach (string deptName in arrGroup)
            {
                List<OverTimeCaseModel> list2 = GetOverTimeCaseData("casedb", ",", deptName, dateFrom, dateTo, out statuCode, out errMsg);
                // The first department whose query reports an error stops the loop. Rows built so
                // far are returned without the 总和 row.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return list;
                }
                DeptOverTimeCase h1 = new DeptOverTimeCase();
                h1.name = deptName;
                // Only the first result element is read, so GetOverTimeCaseData must return at
                // least one. Example: 图纸审核及时数 = 4, 图纸审核超期数 = 1 and 施工及时数 = 2 give caseNumber 6 and
                // OverTimeCaseNumber 1.
                foreach (var node in list2[0].nodeTotal)
                {
                    if (node.FieldName.IndexOf("及时数") > -1)
                    {
                        h1.caseNumber += DBTool.ToInt(node.FieldValue);
                        sum_caseNumber += DBTool.ToInt(node.FieldValue);
                    }
                    if (node.FieldName.IndexOf("超期数") > -1)
                    {
                        h1.OverTimeCaseNumber += DBTool.ToInt(node.FieldValue);
                        sum_OverTimeCaseNumber += DBTool.ToInt(node.FieldValue);
                    }
                }

                list.Add(h1);
            }
            // A final row named 总和 carries the totals across all listed departments.
            DeptOverTimeCase h2 = new DeptOverTimeCase();
            h2.name = "总和";
            h2.caseNumber = sum_caseNumber;
            h2.OverTimeCaseNumber = sum_OverTimeCaseNumber;
            list.Add(h2);
            return list;
        }
        /// <summary>
        /// 逻辑删除
        /// </summary>
        public int LogicalDeleteTableData(string tableName, string id, string userId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // If the table lacks the int column 是否删除, it is added first so the update below has a
            // column to set.
            bool tableIsHaveColumb = DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", ref errMsg);
            if (!tableIsHaveColumb)
            {
                bool result = DatabaseHelper.Instance.InsertColumn(new string[] { tableName },
                    new string[] { "是否删除" },
                    new string[] { "int" },
                    ref errMsg);
            }
            //删除前
            string controllerName = FlowMethod.GetInterfaceDocByTableName(tableName);
            // When the table has a registered interface, every id must pass BeforeTableDelete
            // first. The first refusal aborts the whole call with -1 before anything is updated.
            if (!string.IsNullOrWhiteSpace(controllerName))
            {
                string[] allIds = id.Split(',');
                foreach (string table_id in allIds)
                {
                    // Empty segments, such as those from "3,,5" or a trailing comma, are skipped
                    // for the hooks.
                    if (string.IsNullOrWhiteSpace(table_id))
                    {
                        continue;
                    }
                    if (!TelnoDex.Interface.BeforeTableDelete(controllerName, tableName, table_id, out statusCode, out errMsg, userId))
                    {
                        // A refusal that leaves statusCode at "0000" is reported as 2001 with a
                        // generic message.
                        if (statusCode == "0000")
                        {
                            statusCode = "2001";
                            errMsg = "EX2001：删除失败。";
                        }
                        return -1;
                    }

                }


            }
            // errMsg is cleared so messages left by the column check or the hooks do not trip the
            // failure test after the update.
            errMsg = "";
            // Each id is quoted with its single quotes doubled, and the table name is bracketed by
            // QuoteTableName. Example: "3,5" gives where id in ('3','5').
            string sql = string.Format(" update {0} set 是否删除 = 1 where id in ({1})", QuoteTableName(tableName), string.Join(",", id.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));

            int result2 = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            string logmessage = "表【" + tableName + "】，id=【" + id + "】的数据被删除！";
            // A database error or zero updated rows counts as failure. Failures and successes are
            // both logged with the client IP.
            if (errMsg != "" || result2 < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：删除失败。";
                Logger.Append(DateTime.Now, "数据删除", "LogicalDeleteTableData", 1, "删除失败", logmessage, DBTool.GetClientIP());
                return -1;
            }

            else
            {
                Logger.Append(DateTime.Now, "数据删除", "LogicalDeleteTableData", 1, "删除成功", logmessage, DBTool.GetClientIP());
                //删除后
                if (!string.IsNullOrWhiteSpace(controllerName))
                {
                    string outMsg = "";
                    string outCode = "";
                    string[] allIds = id.Split(',');
                    foreach (string table_id in allIds)
                    {
                        if (string.IsNullOrWhiteSpace(table_id))
                        {
                            continue;
                        }
                        // After-delete hooks run only once the update has succeeded. Their out
                        // values are not examined.
                        TelnoDex.Interface.AfterTableDelete(controllerName, tableName, table_id, out outMsg, out outCode, "");

                    }
                }
                return result2;
            }




        }

        private static string QuoteTableName(string tableName)
        {
            // Every dot-separated part is wrapped in brackets, and any ']' inside is doubled.
            // Example: "dbo.My]Tab" becomes "[dbo].[My]]Tab]".
            return string.Join(".", tableName.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// 获取三高接口业务受理失败信息表，方法支持分页,目前只要求微信的12345接口
        /// </summary>
        /// <param name="nPageSize">pagesize,为0时表示全部返回</param>
        /// <param name="nPageIndex">pageindex,为0时表示全部返回</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="fields">搜索关键字</param>
        /// <param name="totalNum">总数返回</param>
        /// <param name="statusCode">状态码，0000正常</param>
        /// <param name="errMsg">异常时消息</param>
        /// <returns></returns>
        public List<ThreeHErrorModel> GET3HErrorMessageList(int nPageSize, int nPageIndex, string dateFrom, string dateTo, string fields, out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<ThreeHErrorModel> list = new List<ThreeHErrorModel>();
            // "where 1=1" lets each optional filter be appended with "and".
            string sql = "select * from 三高接口业务受理失败信息表 where 1=1 ";
            // The date range applies only when both ends are given, and both bounds are inclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and ErrorTime>='{0}' and ErrorTime<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(fields))
            {
                // The keyword is matched as a substring of the flow, node or apply number. Any %
                // or _ it contains keeps its LIKE meaning.
                sql += string.Format(" and (FlowName like '%{0}%' or NodeName like '%{0}%' or ApplyNo like '%{0}%')", fields.Replace("'", "''"));
            }
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // Paging is ordered by ErrorTime, newest first. A page size or page index of 0 returns
            // every row.
            if (nPageSize > 0 && nPageIndex > 0)
            {
                int startIndex = nPageSize * (nPageIndex - 1) + 1;
                int endIndex = nPageSize * nPageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ErrorTime", startIndex, endIndex, true);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A failed query returns an empty list with statusCode 1008.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                ThreeHErrorModel m = new ThreeHErrorModel();
                m.ID = DBTool.ToInt(row["ID"]);
                m.流程名称 = DBTool.ToString(row["FlowName"]);
                m.节点名称 = DBTool.ToString(row["NodeName"]);
                m.申请号 = DBTool.ToString(row["ApplyNo"]);
                m.申请人 = DBTool.ToString(row["ApplyMan"]);
                m.申请时间 = DBTool.ToString(row["ApplyTime"]);
                m.接口错误录入时间 = DBTool.ToString(row["ErrorTime"]);
                m.错误原因 = DBTool.ToString(row["ErrorReson"]);
                // DealStatus is read as an integer; ChangeDealStatus sets it to 1.
                m.处理结果 = DBTool.ToInt(row["DealStatus"]);
                list.Add(m);
            }
            return list;
        }

        public void ChangeDealStatus(int id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // id is an int, so it is formatted straight into the statement. No matching row is
            // reported as 1008.
            string sql = string.Format("update 三高接口业务受理失败信息表 set DealStatus=1 where ID={0}", id);
            int n = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (n < 1 || errMsg != "")
            {
                statusCode = "1008";
                errMsg = "处理状态错误！" + errMsg;
            }
        }

        /// <summary>
        /// 按部门获取设计勘察外网流程办理进度统计
        /// </summary>
        public List<ProcessDetialData> GETProcessDetail(string subcenter, string property, string dateFrom, string dateTo, string dateFromEnd, string dateToEnd, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ProcessDetialData> list = new List<ProcessDetialData>();
            // A single ProcessDetialData gathers every user's counts, so a successful result holds
            // exactly one element.
            ProcessDetialData d = new ProcessDetialData();
            try
            {
                //步骤一：获取设计勘察办理部门内人员信息
                string getUserIDsSql = @"select distinct t.用户ID,t.名称,t5.名称 as 部门名称 from FLOW_USERS t 
                     left join FLOW_USER_ROLE t1 on t.用户ID = t1.用户ID 
                     left join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID 
                     left join (select t3.用户ID,t4.名称 from FLOW_USER_ROLE t3 left join FLOW_GROUPS t4 on t3.机构ID = t4.机构ID where t4.类型 = 1) t5 on t.用户ID = t5.用户ID
                     where 1=1 and t2.类型 = 2 and t2.名称 in   ('设计勘察办理') ";
                // For flow 38 this keeps the latest step (max ID0) per case, handler and activity,
                // joined with node, application and status data. Only pending steps or finished
                // steps remain. rank numbers each case's steps newest first.
                string getNumProcessDoingOrDoneSql = @" select m.案件编号,m.承办人ID,m2.上报时间,m.办结时间,m.现状标志,m.已办事件,m1.节点名称,m2.分中心,m2.建议性质,m3.是否结束,
                      Row_Number() OVER (partition by m.案件编号 ORDER BY m.ID0  desc) as rank from 
                     ( select T2.* from 
                     (select  案件编号,[承办人ID],活动ID,max(ID0) ID0 from [LANDFLOWGLOB]   
                      where 流程ID=38 group by 案件编号, [承办人ID],活动ID) T1
                      join [LANDFLOWGLOB]  T2 on T1.ID0=T2.ID0) m 
                     left join FLOWNODE m1 on m1.活动ID=m.活动ID
                     left join 户表报装事件表 m2 on m2.工单编号=m.案件编号
                     left join 工单流程状态表 m3 on m3.工单编号=m.案件编号
                     where m.流程ID=38 and ((m.已办事件 is  NULL and m.办结时间 is NULL) or m.已办事件 is not NULL)  ";
                // Keeping rank = 1 leaves only the newest step per case. The suspended (3) and
                // cancelled (4) counts are taken from this.
                string getNumProcessHangUpOrCancelSql = string.Format(@"select * from ({0}) T where rank=1", getNumProcessDoingOrDoneSql);

                DataTable userIDsTable = DataBaseHelper.ExecuteDataTable(getUserIDsSql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    errMsg = "查询数据错误:" + errMsg;
                    return list;
                }

                //步骤二 ：根据每个用户遍历

                foreach (DataRow row in userIDsTable.Rows)
                {
                    //1）获取当前办理件：步骤一取得的用户ID的待办+在办的数量
                    //2）获取挂起件,条件：处理状态（3）
                    //3）获取撤销件，条件：处理状态（4）
                    //个人的统计
                    DetailData getDetailData = new DetailData();
                    getDetailData.userID = DBTool.ToString(row["用户ID"]);
                    getDetailData.userName = DBTool.ToString(row["名称"]);
                    // Each user receives three counts, all built with the same sub-centre, nature
                    // and date filters.
                    getDetailData.doingOrDone = GetNumProcessDoingOrDone(getNumProcessDoingOrDoneSql, getDetailData.userID, subcenter, property, dateFrom, dateTo, dateFromEnd, dateToEnd, out errMsg, out statusCode);
                    getDetailData.hangUp = GetNumProcessHangUpOrCancel(getNumProcessHangUpOrCancelSql, 3, getDetailData.userID, subcenter, property, dateFrom, dateTo, dateFromEnd, dateToEnd, out errMsg, out statusCode);
                    getDetailData.cancellation = GetNumProcessHangUpOrCancel(getNumProcessHangUpOrCancelSql, 4, getDetailData.userID, subcenter, property, dateFrom, dateTo, dateFromEnd, dateToEnd, out errMsg, out statusCode);

                    d.list.Add(getDetailData);
                }
                list.Add(d);
                return list;
            }
            catch (Exception e)
            {
                // Any exception ends the call with null and status "EX1001", and the exception
                // text is included in errMsg.
                statusCode = "EX1001";
                errMsg = "异常错误:" + e;
                return null;
            }
        }
    }

}
