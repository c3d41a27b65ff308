/*
 * Lists the events a given user can act on in the workflow. It merges workflow step rows with
 * EVENTINFO rows by case number and turns each merged row into an EventInfo with a state flag, a
 * shortened description and a time-limit text. GetAllUndoingEvents fetches both tables, joins them
 * and calls getEventDetailByDataRow once per merged row. A second method deletes events by case
 * number, and instances hold no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.BLL;
using System.Data;
using System.Data.SqlClient;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.DBBase;
using MelveTec.WebSysModule;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    public class UndoingEventProcessor
    {
        /// <summary>
        /// Each read creates a new processor.
        /// </summary>
        public static UndoingEventProcessor Instance
        {
            get
            {
                return new UndoingEventProcessor();
            }
        }
        /// <summary>
        /// 获取所有未完成的事件
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        public List<EventInfo> GetAllUndoingEvents(string userID)
        {


            List<EventInfo> result = new List<EventInfo>();

            try
            {
                // A null or empty workflow result returns an empty list without querying
                // EVENTINFO.
                DataTable UndoEvent = BaseDBOpr.GetDataTableByWFStep(QueryFilterEnum.WFAbleToTackle, userID);
                if (UndoEvent != null && UndoEvent.Rows.Count > 0)
                {            
                    WebTransaction aTransaction = new WebTransaction();
                    aTransaction.StartTransaction();
                    DataSet aDataSet = new DataSet();
                    try
                    {
                        // Reads every EVENTINFO row that has a case number inside a transaction,
                        // which is committed right after the read.
                        BaseDataHelper.ExecuteQuery(out aDataSet, ConfigInfo.DATASERVER_TYPE, "select EVENT_ID,EVENT_ROAD,EVENT_DETAIL,REPORT_NAME,CASENO,HAPPENTIME,event_position from EVENTINFO where CASENO IS NOT NULL", null, "Table_0", aTransaction.Transaction);
                        aTransaction.Commit();

                        // Rows are matched on CaseNo in the workflow table and caseno in
                        // EVENTINFO. The merged row therefore carries columns from both tables,
                        // which getEventDetailByDataRow relies on.
                        DataTable EventOnly = MergeDataTable1.Join(UndoEvent, aDataSet.Tables[0], "CaseNo", "caseno");
                        foreach (DataRow row in EventOnly.Rows)
                        {
                            result.Add(getEventDetailByDataRow(row));
                        }
                    }
                    catch {

                        // On failure the transaction is rolled back and disposed before the
                        // exception reaches the caller; the outer catch rethrows as well.
                        aTransaction.Rollback();
                        aTransaction.Dispose();
                        throw;
                    }
                    
                }
            }
            catch
            {
                throw;
            }
            return result;
        }



        /// <summary>
        /// 每行数据数据解析
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private EventInfo getEventDetailByDataRow(DataRow row)
        {
            // Fields are filled in order inside one try block. An exception leaves the remaining
            // fields at their defaults, and the partly filled object is still returned.
            EventInfo eventInfo = new EventInfo();

            try
            {
                eventInfo.EVENT_ID = Convert.ToInt32(row["EVENT_ID"]);
                eventInfo.ID0 = Convert.ToInt64(row["ID0"]);
                // The (string) cast throws when ActiveLiveTime is not a string, and the outer
                // catch absorbs that. Remaining time picks the flag: 0 or less is 超期, above 0 and
                // under 2 (for example 1.5) is 警告, and 2 or more is 正常.
                double liveTime = string.IsNullOrEmpty((string)row["ActiveLiveTime"]) ? 0 : Convert.ToDouble(row["ActiveLiveTime"]);
                if (liveTime <= 0)
                    eventInfo.StateFlag = "超期";
                else if (liveTime > 0 && liveTime < 2)
                    eventInfo.StateFlag = "警告";
                else
                    eventInfo.StateFlag = "正常";
                eventInfo.CASENAME = row["CASENAME"] is DBNull ? "" : Convert.ToString(row["CASENAME"]);
                eventInfo.CaseNo = row["CaseNo"] is DBNull ? "" : Convert.ToString(row["CaseNo"]);
                eventInfo.FlowName = row["FlowName"] is DBNull ? "" : Convert.ToString(row["FlowName"]);
                eventInfo.HAPPENTIME = row["HAPPENTIME"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["HAPPENTIME"]);
                eventInfo.EVENT_ROAD = row["EVENT_ROAD"] is DBNull ? "" : Convert.ToString(row["EVENT_ROAD"]);
                eventInfo.EVENT_DETAIL = row["EVENT_DETAIL"] is DBNull ? "" : Convert.ToString(row["EVENT_DETAIL"]);
                eventInfo.ActiveName = row["ActiveName"] is DBNull ? "" : Convert.ToString(row["ActiveName"]);
                eventInfo.REPORT_NAME = row["REPORT_NAME"] is DBNull ? "" : Convert.ToString(row["REPORT_NAME"]);
                eventInfo.Event_Position = row["event_position"] is DBNull ? "" : Convert.ToString(row["event_position"]);

                //描述限制在20个字
                if (eventInfo.EVENT_DETAIL.Length > 20)
                {
                    // Keeps the first 20 characters and appends ..., so a 25-character text
                    // becomes 23 characters.
                    eventInfo.EVENT_DETAIL = eventInfo.EVENT_DETAIL.Substring(0, 20) + "...";
                }

                double limit = row["ActiveLimit"] is DBNull ? 0 : Convert.ToDouble(row["ActiveLimit"]);
                double delay = row["DelayTime"] is DBNull ? 0 : Convert.ToDouble(row["DelayTime"]);
                // Gives the time limit plus delay over the remaining time, each rounded to two
                // places. A null limit or delay counts as 0. For example, limit 3, delay 0.5 and
                // live time 1.234 give 3.5/1.23.
                double timelimit = limit + delay;
                eventInfo.TimeLimit = Math.Round(timelimit, 2) + "/" + Math.Round(liveTime, 2);
                eventInfo.PreStepUnderTakenManName =row["PreStepUnderTakenManName"] is DBNull ? "" : Convert.ToString(row["PreStepUnderTakenManName"]);

                try
                {
                    // A null ActiveID is passed as 0, and failures in this workflow call are
                    // ignored so the event is still returned.
                    long eventCode = FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt32(row["ActiveID"] is DBNull ? 0 : row["ActiveID"]));
                    MelveTec.EgovInterface.SysObjects.workflow.SetThisStepFinish(eventInfo.ID0, eventCode);
                }
                catch
                {
                }
            }
            catch {
            }
            return eventInfo;
        }
        /// <summary>
        /// 按照案件编号删除事项
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns>成功删除true，其他false</returns>
        public bool DeleteEventByCaseNo(string caseNo)
        {
            // Returns true when at least one row with the case number was deleted.
            return BaseDBOpr.ExecuteNonQuery("DELETE FROM EVENTINFO WHERE CASENO='" + EscapeSql(caseNo) + "'") > 0;
        }

        /// <summary>
        /// Uses the same quote doubling as DetailProcessor; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public UndoingEventProcessor()
        {
        }
    }

}
