/*
 * Refreshes the time-limit status of work orders in 工单流程状态表 and reads component lifecycle records.
 * UpdateCaseState first marks finished orders as 历史. It then loads the open orders, all delay
 * applications and the current 维修时限 time records once. GetCaseState derives each order's state
 * from those in-memory tables, and all changed rows are written in one transaction.
 * GetDeviceLifecycleByGisCode is independent: it maps CIV_DEVICE_LIFECYCLE rows into models and
 * reports its outcome through status codes.
 */
using CityServer.CaseCenter.Model;
using CityServer.Lawer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// 工单操作
    /// </summary>
    public class CaseOper
    {
        /// <summary>
        /// 更新工单超期状态
        /// 工单流程状态表[更新状态]
        /// 已发、已办、预警、延期、超期、历史
        /// 
        /// 以下4种情况，是处理中；排除已办，还要排除撤回状态或者是中途重新流转(要删除下一步的流转)
        /// 等待处理-流程还没有进行到该步骤；表现方式是工单关键列表中没有该步骤
        /// 处理-正要进行该步骤
        /// 结束并删除 - 结束之后不用更新已办了，一直处于延期或者超期状态
        /// 并且下一步也属于等待选择下一步客户
        /// </summary>
        /// <returns></returns>
        internal static string UpdateCaseState()
        {
            //延期、超期、预警状态在满足条件的情况下，可同时存在，多态，
            //先更新 历史的工单，
            string updSql = @"update 工单流程状态表 
                            set [更新时间]=[结束时间],[更新状态]='历史'
                            where (是否结束=1 or 是否结束=2 or 是否结束=4) and (更新状态 is null or 更新状态<>'历史')";
            // This runs before the open orders are read, so rows with 是否结束 1, 2 or 4 are settled
            // as 历史 and never enter the loop below.
            CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(updSql);
            //再更新 处理中的 检查当前环节状态                       
            string caseSql = "select * from [工单流程状态表] where 是否结束=0";
            DataTable caseDt = DataBaseHelper.ExecuteDataTable(caseSql);
            if (caseDt == null)
            {
                return "";
            }
            string dealySql = "select * from 工单延期申请表";
            DataTable dealyDt = DataBaseHelper.ExecuteDataTable(dealySql);

            // Ordered by ID descending, so when an order has several current 维修时限 records,
            // GetCaseState uses the one with the highest ID.
            string timeSql = @" select T.* from [工单时限记录表] T  join [工单时限规则配置表]
                                 T1 on T1.ID=T.[规则ID]
                                 where T1.规则名称='维修时限' and T.[现状标志]=1
                                 order by T.ID desc";
            DataTable timeDt = DataBaseHelper.ExecuteDataTable(timeSql);
            // One timestamp is shared by every order in this pass, so all states are judged at the
            // same instant and carry the same 更新时间.
            DateTime date = DateTime.Now;
            string dateStr = date.ToString("yyyy-MM-dd HH:mm:ss");
            ArrayList sqlArray = new ArrayList();
            foreach (DataRow row in caseDt.Rows)
            {
                string caseNo = DBTool.ToString(row["工单编号"]);
                string flowName = DBTool.ToString(row["流程名称"]);
                string oldState = DBTool.ToString(row["更新状态"]);
                string state = GetCaseState(dealyDt, timeDt, flowName, caseNo, date);
                if (string.IsNullOrWhiteSpace(state))
                {
                    continue;
                }
                // Rows whose state is unchanged get no update, so their 更新时间 keeps the moment the
                // state last changed.
                if (oldState == state)
                {
                    continue;
                }
                string upGdState = @"update 工单流程状态表 
                                set 更新状态='" + state + "',更新时间='" + dateStr + @"'
                                where 工单编号='" + caseNo.Replace("'", "''") + "'";
                sqlArray.Add(upGdState);
            }
            if (sqlArray.Count == 0)
            {
                return "";
            }
            // All updates are applied together in one transaction, and the method returns an empty
            // string on every path.
            CityServer.Lawer.DataBaseHelper.ExecuteTransation(sqlArray);
            return "";
        }
        /// <summary>
        /// Builds a comma-joined state that always starts with 已发, then may add 延期 and then either
        /// 超期 or 预警. Example: with a finish time of 10:00, now 10:05 gives 超期, now 8:30 gives 预警
        /// because 8:30 plus two hours reaches 10:00, and now 7:30 adds nothing.
        /// </summary>
        public static string GetCaseState(DataTable dealyDt, DataTable timeDt, string flowName, string caseNo, DateTime now)
        {
            string caseState = "已发";
            //延期
            DataRow[] cdrs = dealyDt.Select("工单编号='" + caseNo + "'");
            // Any row in the delay table for this order counts as 延期, whatever that row holds.
            bool isDelay = cdrs != null && cdrs.Length > 0;
            if (isDelay)
            {
                caseState += ",延期";
            }
            DataRow[] trs2 = timeDt.Select("工单编号='" + caseNo + "'");
            string finishTime = trs2 != null && trs2.Length > 0 ? CityServer.Lawer.DBTool.ToString(trs2[0]["预计完成时间"]) : "";
            // Without a finish time, no overdue or warning check is possible, so only 已发 and
            // perhaps 延期 are returned.
            if (string.IsNullOrWhiteSpace(finishTime))
            {
                return caseState;
            }
            try
            {
                DateTime completeDate = DateTime.Parse(finishTime);
                if (now >= completeDate)
                {
                    caseState += ",超期";
                }
                else
                {
                    // The warning window is two hours before the expected finish time, inclusive.
                    if (now.AddHours(2) >= completeDate)
                    {
                        caseState += ",预警";
                    }
                }
            }
            catch { }
            return caseState;
        }

        /// <summary>
        /// 通过部件编号查询构件生命周期记录
        /// </summary>
        /// <param name="gisCode">部件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public static List<DeviceLifecycleModel> GetDeviceLifecycleByGisCode(
            string gisCode, out string statusCode, out string errMsg)
        {
            // Status codes are 0000 for success, 1000 for an empty gisCode and 1001 for a query
            // error. A query with no matching rows returns null while keeping 0000.
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(gisCode))
            {
                statusCode = "1000";
                errMsg = "参数不能为空";
                return null;
            }
            // Soft-deleted rows are excluded, and the newest records come first.
            string sql = string.Format(
                "SELECT * FROM CIV_DEVICE_LIFECYCLE WHERE gis_code = '{0}' AND is_deleted = 0 ORDER BY create_time DESC",
                gisCode.Replace("'", "''"));
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<DeviceLifecycleModel> list = new List<DeviceLifecycleModel>();
            foreach (DataRow row in dt.Rows)
            {
                DeviceLifecycleModel model = new DeviceLifecycleModel();
                model.id = CityServer.Lawer.DBTool.ToInt(row["id"]);
                model.createTime = CityServer.Lawer.DBTool.ToDateString(row["create_time"]);
                model.creator = CityServer.Lawer.DBTool.ToString(row["creator"]);
                model.descInfo = CityServer.Lawer.DBTool.ToString(row["desc_info"]);
                model.gisCode = CityServer.Lawer.DBTool.ToString(row["gis_code"]);
                model.gisLayer = CityServer.Lawer.DBTool.ToString(row["gis_layer"]);
                model.sourceTable = CityServer.Lawer.DBTool.ToString(row["source_table"]);
                model.sourceRecordId = CityServer.Lawer.DBTool.ToInt(row["source_record_id"]);
                model.sourceRecordNo = CityServer.Lawer.DBTool.ToString(row["source_record_no"]);
                model.sourceType = CityServer.Lawer.DBTool.ToInt(row["source_type"]);
                model.sourceBizName = CityServer.Lawer.DBTool.ToString(row["source_biz_name"]);
                list.Add(model);
            }
            return list;
        }
    }
}
