/*
 * Turns workflow step rows into DoneEvent lists for a user. GetAllDoneEvents and GetAllDoingEvents
 * each fetch a DataTable of steps through BaseDBOpr and hand it to GetAllEventsFromDataTable,
 * which builds one DoneEvent per row through getEventDetailByDataRow. For each row that method
 * reads the row's columns and makes further lookups: an EVENTINFO query for the position, the flow
 * node name, and two DoneBox calls for earlier-step names. Failures are swallowed at each level,
 * so callers get an empty or partly filled list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MelveTec.EgovInterface;
using MelveTec.EgovInterface.DataProvider;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 已办案件类
    /// </summary>
    public class DoneEventProcessor
    {
        
        public static DoneEventProcessor Instance
        {
            get
            {
                // Each read builds a new instance; the class keeps no state.
                return new DoneEventProcessor();
            }
        }

        /// <summary>
        /// 获取已办案件
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>已办案件列表</returns>
        public List<DoneEvent> GetAllDoneEvents(string userID)
        {
            // Rows come from the DistinctFlows step filter for the given user.
            return GetAllEventsFromDataTable(BaseDBOpr.GetDataTableByWFStep(QueryFilterEnum.DistinctFlows, userID));
        }
        public List<DoneEvent> GetAllDoingEvents(int userID)
        {
            try
            {
                DoneBox box = new DoneBox();
                DataTable done = box.GetUserDoneCaseList(userID, "", 1000, 0, "ID0",false, false, false);
                // The box's rows are the steps' own columns; its reader reads the step query's fields, with which the steps are filled.
                return GetAllEventsFromDataTable(BaseDBOpr.StuffSteps(done.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["ID0"])).ToArray()));
            }
            catch
            {
                // Any failure, in the box query or the step lookup, gives an empty list.
                return new List<DoneEvent>();
            }
        }
        
        /// <summary>
        /// 数据表获取列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<DoneEvent> GetAllEventsFromDataTable(DataTable dt)
        {
            List<DoneEvent> detail = new List<DoneEvent>();
            try
            {
                // A null or empty table yields an empty list; an exception partway keeps the
                // events already added.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        detail.Add(getEventDetailByDataRow(row));
                    }
                }
            }
            catch { }
            return detail;
        }
        /// <summary>
        /// 通过数据行，生成详细信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private DoneEvent getEventDetailByDataRow(DataRow row)
        {
            DoneEvent detail = new DoneEvent();
            // Every step sits in one try, so an exception such as a missing column returns the
            // event with only the fields set before it.
            try
            {
                detail.CaseNo = row["CASENO"].ToString();
                detail.CaseType = row["FlowName"].ToString();
                // Single quotes are doubled so the case number stays inside the SQL literal; with
                // no matching EVENTINFO row the position falls back to "0,0".
                DataSet ps= BaseDBOpr.GetQueryResult("select EVENT_POSITION FROM EVENTINFO WHERE CASENO = '" + detail.CaseNo.Replace("'", "''") + "'");
                if(ps!=null&&ps.Tables.Count>0&&ps.Tables[0].Rows.Count>0)
                    detail.EventPosition = Convert.ToString(ps.Tables[0].Rows[0][0]);
                else
                    detail.EventPosition ="0,0";

                string str = row["CaseName"].ToString();
                if (string.IsNullOrEmpty(str))
                    str = "<无名称>";
                detail.CaseName = str;

                string str1 = "<已删>";
                String strState = FlowManage.GetNodeNameByActiveID(Convert.ToInt32(row["ACTIVEID"]));
                // A null node name leaves the placeholder in place.
                if (strState != null)
                    str1 = strState;
                detail.NowDing = str1;

                detail.UnderDate = MyFunc.GetShorDate(row["UNDERTAKENTIME"].ToString());

                DoneBox box = new DoneBox();
                

                int ID0= Convert.ToInt32(row["ID0"]);


                string preName = null, preActiveID = null;
                // The earlier step's name is looked up only when the row's
                // PreStepUnderTakenManName column holds a value; the column's own text is not
                // used.
                if (row["PreStepUnderTakenManName"] != null && row["PreStepUnderTakenManName"] != DBNull.Value)
                {
                    box.GetPreStepActiveName(ID0, out preName);
                    if (!string.IsNullOrEmpty(preName))
                    {
                        detail.PreMan = preName;
                    }
                }


                // The returned text feeds NextNodeName and the out value feeds SentTo; both are
                // split on commas and matched by position, and an out part missing for an index is
                // skipped. For "A,B" and "u1", NextNodeName becomes "A B " and SentTo "u1 ".
                string strT = box.GetPreStepActiveName(ID0, out preActiveID);
                if(!string.IsNullOrEmpty(strT))
                {
                    string[] str12 = strT.Split(',');
                    string[] strpreName = preActiveID.Split(',');
                    if (str12 != null && str12.Length > 0 && strpreName != null && strpreName.Length > 0)
                    {
                        for (int i = 0; i < str12.Length; i++)
                        {
                            if (i < strpreName.Length)
                                detail.SentTo += strpreName[i] + " ";
                            if (str12[i] != null)
                            {
                                detail.NextNodeName += str12[i] + " ";
                            }
                        }
                    }
                }
            }
            catch { }
            return detail;
        }
    }
}
