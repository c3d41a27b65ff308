/*
 * Lists related events and their work orders for the customer behind one event. The customer
 * number (用户编号) is read from the event's source table, and the same table is searched for that
 * customer's other events that are not deleted. For each of those events, its work orders are
 * looked up in 工单流程状态表. Each work order gets the event row plus its first row from 巡检维修调度审核表 and
 * from the type-specific processing table. An event with no work order yields one entry whose case
 * number is "暂无流程".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.GaldaRex.Model;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.GaldaRex.DAL
{
    public class EventAndCaseOper
    {
        /// <summary>
        /// 根据事件编号获取事件相关事件案件信息
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventCode">事件编号</param>
        /// <returns></returns>
        public List<CaseInfoList> GetEventAndCaseInfoByKHBH(string eventName, string eventCode)
        {
            List<CaseInfoList> caseInfoLists = new List<CaseInfoList>();
            // Filled only for the two event names tested below; the same name is used for every
            // query and detail lookup in this method.
            string tabName = "";            //事件表名称
            string tabCaseName = "巡检维修调度审核表";  //案件表名称
            string tabDispose = "";         //流程案件处理表

            if (eventName == "热线工单事件")
            {
                tabName = "热线工单事件表";
                tabDispose = "热线工单处理过程表";
            }
            else if (eventName == "营业所小事件上报")
            {
                tabName = "营业所小事件表";
                tabDispose = "小事件处理过程表";
            }
            List<DbPara> dbParaList = new List<DbPara>();
            dbParaList.Add(DbPara.New("EventCode", eventCode));
            // The customer number of the given event; if it is empty or whitespace, an empty list
            // is returned before any other query runs.
            string khbh = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 用户编号 from " + tabName + " where 事件编号 = @EventCode", dbParaList.ToArray()));
            if (string.IsNullOrWhiteSpace(khbh))
            {
                return caseInfoLists;
            }

            // EventCode stays in the parameter list, so this query can use both @KHBH and
            // @EventCode.
            dbParaList.Add(DbPara.New("KHBH", khbh));
            // Skips the event that was passed in, and any row whose 是否删除 is '1'; NULL counts as
            // not deleted.
            var tab = DataBaseHelper.ExecuteDataTable("select 事件编号 from " + tabName + " where 用户编号 = @KHBH and 事件编号 <> @EventCode and (是否删除 is NULL or 是否删除 <> '1')", dbParaList.ToArray());
            if (tab == null || tab.Rows.Count < 1)
            {
                return caseInfoLists;
            }
            string code, message;
            foreach (System.Data.DataRow row in tab.Rows)
            {
                CaseInfoList caseInfo = new CaseInfoList();
                var tempEventCode = DBTool.ToString(row["事件编号"]);
                var sqlCheck = "select 工单编号 from 工单流程状态表 where 事件编号 = @EventCode";
                // The parameter list is reused for each event, so the earlier @KHBH and @EventCode
                // values are cleared first.
                dbParaList.Clear();
                dbParaList.Add(DbPara.New("EventCode", tempEventCode));
                var result = DataBaseHelper.ExecuteDataTable(sqlCheck, dbParaList.ToArray());
                if (result != null && result.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow item in result.Rows)
                    {
                        // A new object for each work order, so one event with three work orders
                        // gives three list entries; the object made above is only used in the
                        // no-work-order branch.
                        caseInfo = new CaseInfoList();
                        var caseCode = DBTool.ToString(item["工单编号"]);
                        caseInfo.khbh = khbh;
                        caseInfo.eventCode = tempEventCode;
                        caseInfo.caseNo = caseCode;
                        FlowConfigOper flowConfigOper = new FlowConfigOper();
                        // Only the first returned row of the event table is kept as the event
                        // detail.
                        caseInfo.eventDetail = flowConfigOper.GetTableDataInfo(tabName, "事件编号", tempEventCode, "", "", out code, out message, "")[0];

                        List<FlowNodeMeta> caseDetail = flowConfigOper.GetTableDataInfo(tabCaseName, "工单编号", caseCode, "", "", out code, out message, "");
                        List<FlowNodeMeta> caseDetail1 = flowConfigOper.GetTableDataInfo(tabDispose, "工单编号", caseCode, "", "", out code, out message, "");
                        // caseDetail is filled in a fixed order: the review-table row first, then
                        // the processing-table row, each only if found.
                        if (caseDetail != null && caseDetail.Count > 0)
                        {
                            caseInfo.caseDetail.Add(caseDetail[0]);
                        }
                        if (caseDetail1 != null && caseDetail1.Count > 0)
                        {
                            caseInfo.caseDetail.Add(caseDetail1[0]);
                        }

                        caseInfoLists.Add(caseInfo);
                    }
                }
                else
                {
                    caseInfo.khbh = khbh;
                    caseInfo.eventCode = tempEventCode;
                    // Marks an event that has no row in 工单流程状态表.
                    caseInfo.caseNo = "暂无流程";
                    FlowConfigOper flowConfigOper = new FlowConfigOper();
                    caseInfo.eventDetail = flowConfigOper.GetTableDataInfo(tabName, "事件编号", tempEventCode, "", "", out code, out message, "")[0];

                    caseInfoLists.Add(caseInfo);
                }
            }
            return caseInfoLists;
        }
    }
}
