/*
 * Server logic behind the mobile event endpoints: two dictionary-tree lookups, reporting a patrol
 * event, and turning a self-found problem into a repair case. ReportEvent builds one INSERT for
 * the patrol event table as SQL text, adjusting the column list to the optional columns the
 * database has, and returns the new identity as ResultCode. ReportSelfCase checks the case list
 * schema and either runs its own path or ReportSelfCaseV2. Both call ReportEvent first, then save
 * a case and start the repair work order flow with the new event id. In every Result a negative
 * ResultCode means failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data.SqlClient;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;
using MapgisCity_BRITENIX_Product;
using CityWorkFlow;
using CityWorkFlow.Module;
using Peldavia.MapGISCitySvr.CoorTrans;

namespace MapgisCity_BRITENIX_GL_Mobile
{
    /// <summary>
    /// Holds no state; every method is static and works through DatabaseHelper.Instance and the
    /// workflow support classes.
    /// </summary>
    public class EventManage
    {
        /// <summary>
        /// Builds a two-level tree from two system dictionaries. Each entry of the first becomes a
        /// parent, and each entry of the second whose NODENAME equals that parent's NODENAME
        /// becomes a child labelled with its NODEVALUE. For example, parent "Pipe" with children
        /// ("Pipe","Leak") and ("Pipe","Burst") gives one node whose SubItem holds Leak and Burst.
        /// Children matching no parent are dropped, and a parent with no match keeps an empty list.
        /// ResultCode is 1 on success, or -1 with the exception message.
        /// </summary>
        public static Result<EventType> GetEventType()
        {
            Result<EventType> result = new Result<EventType>();
            result.ResultCode = 1;
            try
            {
                //获得维修类型
                List<CityWorkFlow.Entity.DataDict> EventList = CityWorkFlow.Module.WorkFlowSupport.GetSysDictionary("维修工单上报类型");
                List<CityWorkFlow.Entity.DataDict> ContentList = CityWorkFlow.Module.WorkFlowSupport.GetSysDictionary("维修工单上报内容");

                List<EventType> list = new List<EventType>();
                for (int i = 0; i < EventList.Count; ++i)
                {
                    CityWorkFlow.Entity.DataDict item = EventList[i];

                    EventType newItem = new EventType();
                    newItem.NODEID = item.NODEID.ToString();
                    newItem.NODENNAME = item.NODENAME;
                    newItem.ORDERID = item.ORDERID;
                    newItem.SubItem = new List<EventType>();
                    for (int j = 0; j < ContentList.Count; j++)
                    {
                        CityWorkFlow.Entity.DataDict subitem = ContentList[j];
                        // Exact, case-sensitive match, and the whole child list is scanned for
                        // every parent, so the cost is parent count times child count.
                        if (item.NODENAME == subitem.NODENAME)
                        {
                            EventType newSubItem = new EventType();
                            newSubItem.NODEID = subitem.NODEID.ToString();
                            newSubItem.NODENNAME = subitem.NODEVALUE;
                            newSubItem.ORDERID = subitem.ORDERID;
                            newItem.SubItem.Add(newSubItem);
                        }
                    }

                    list.Add(newItem);
                }

                result.resultContent = list.ToArray();
            }
            catch (Exception err)
            {
                result.ResultCode = -1;
                result.ResultMessage = err.Message;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Same parent/child matching and the same 1/-1 codes as GetEventType, applied to a
        /// different pair of dictionaries.
        /// </summary>
        public static Result<EventType> GetContentType()
        {
            Result<EventType> result = new Result<EventType>();
            result.ResultCode = 1;
            try
            {
                //获得巡线上报内容常用语
                List<CityWorkFlow.Entity.DataDict> EventList = CityWorkFlow.Module.WorkFlowSupport.GetSysDictionary("巡线上报内容常用语一级列表");
                List<CityWorkFlow.Entity.DataDict> ContentList = CityWorkFlow.Module.WorkFlowSupport.GetSysDictionary("巡线上报内容常用语二级列表");

                List<EventType> list = new List<EventType>();
                for (int i = 0; i < EventList.Count; ++i)
                {
                    CityWorkFlow.Entity.DataDict item = EventList[i];

                    EventType newItem = new EventType();
                    newItem.NODEID = item.NODEID.ToString();
                    newItem.NODENNAME = item.NODENAME;
                    newItem.ORDERID = item.ORDERID;
                    newItem.SubItem = new List<EventType>();
                    for (int j = 0; j < ContentList.Count; j++)
                    {
                        CityWorkFlow.Entity.DataDict subitem = ContentList[j];
                        if (item.NODENAME == subitem.NODENAME)
                        {
                            EventType newSubItem = new EventType();
                            newSubItem.NODEID = subitem.NODEID.ToString();
                            newSubItem.NODENNAME = subitem.NODEVALUE;
                            newSubItem.ORDERID = subitem.ORDERID;
                            newItem.SubItem.Add(newSubItem);
                        }
                    }

                    list.Add(newItem);
                }

                result.resultContent = list.ToArray();
            }
            catch (Exception err)
            {
                result.ResultCode = -1;
                result.ResultMessage = err.Message;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit between quotes in SQL text; for example,
        /// O'Neil becomes O''Neil. Null passes through, and string.Format then writes it as
        /// nothing, so a null field is stored as ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Inserts one patrol event and returns its identity as ResultCode. It fills the team name
        /// and server time on the item first. On any failure ResultCode is -1 and ResultMessage
        /// holds the last database error or the exception text.
        /// </summary>
        public static Result<string> ReportEvent(EventItem item)
        {
            Result<string> result = new Result<string>();
            string err;
            try
            {
                //根据UserID获取到班组ID
                string strSql = "SELECT T3.名称 FROM FLOW_USERS T1,FLOW_USER_ROLE T2,FLOW_GROUPS T3 WHERE T1.用户ID=T2.用户ID AND T2.机构ID=T3.机构ID AND T3.类型=1 AND T1.用户ID='" + SqlText(item.ReportID) + "'";
                System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out err);
                // If the lookup fails or finds no group of type 1, DistrictName keeps what the
                // client sent. With several matching groups, only the first row is used.
                if (dt != null && dt.Rows.Count > 0)
                {
                    item.DistrictName = dt.Rows[0]["名称"].ToString();
                }
                // Server time replaces any client time; ReportSelfCase later reuses this value as
                // the case's occur time.
                item.ReportTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The placeholders are filled once all optional columns are known. SELECT
                // @@IDENTITY in the same batch makes ExecuteScalar return the new row's id.
                strSql = "INSERT INTO {0}({1}) VALUES ({2}); SELECT @@IDENTITY";
                string fields = "EVENTSOURCE,EVENTSTATE,EVENTTYPE,EVENTCLASS,REPORTERGROUP,ADDRESS,DESCRIPTION,IMAGES,AUDIOS,REPORTERID,REPORTERNAME,REPORTTIME,POSITION";
                // The first two values are fixed source and state literals, and the eleven
                // placeholders follow the order of the fields string, so the two strings must
                // change together.
                string values = string.Format(@"'巡线上报','未处理','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}'", SqlText(item.EventType),
                    SqlText(item.EventClass), SqlText(item.DistrictName), SqlText(item.Address), SqlText(item.Description), SqlText(item.ImageUrl),
                    SqlText(item.AudiosUrl), SqlText(item.ReportID), SqlText(item.ReportName), SqlText(item.ReportTime), SqlText(item.Position));

                // Optional columns are appended only when the table has them, so the same code
                // runs against databases with or without them.
                if (DatabaseHelper.Instance.ExistColumn("CIV_GD_PATROLEVENT", "FieldName", out err))
                {
                    fields += ",LayerName,FieldName,FieldValue";
                    values += string.Format(",'{0}','{1}','{2}'", SqlText(item.LayerName), SqlText(item.FieldName), SqlText(item.FieldValue));
                }

                if (DatabaseHelper.Instance.ExistColumn("CIV_GD_PATROLEVENT", "经度", out err))
                {
                    fields += ",经度,纬度";
                    // Coordinates are derived only when both are exactly 0 and Position is
                    // present. A Position such as "512.3,3301.8" splits into two parts and XYToBL
                    // turns it into latitude B1 and longitude L1. Any other shape, an unsuccessful
                    // conversion or an exception leaves 0,0 in the row.
                    if (item.Longitude==0 && item.Latitude==0 && !string.IsNullOrWhiteSpace(item.Position))
                    {
                        string[] arrPos = item.Position.Split(',');
                        if (arrPos.Length == 2)
                        {
                            try
                            {
                                CoorTransREST ctREST = new CoorTransREST();
                                CoordinateResult cr= ctREST.XYToBL(arrPos[0], arrPos[1]);
                                if (cr.success)
                                {
                                    item.Latitude = cr.B1;
                                    item.Longitude = cr.L1;
                                }
                            }
                            catch (Exception err2)
                            {
                            }
                        }
                    }
                    // Written unquoted as numbers, longitude first, matching the order of the
                    // appended column names.
                    values += string.Format(",{0},{1}", item.Longitude, item.Latitude);
                }
                //整合字符串
                strSql = string.Format(strSql, "CIV_GD_PATROLEVENT", fields, values);
                // err is passed by ref, so it now holds the insert's error text, which becomes
                // ResultMessage if no identity comes back.
                string objEventID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, ref err));
                // An empty scalar skips to the -1 path; otherwise the text is parsed as an int.
                if (!String.IsNullOrEmpty(objEventID))
                {
                    int svrID = Convert.ToInt32(objEventID);
                    if (svrID > 0)
                    {
                        if (DatabaseHelper.Instance.ExistColumn("CIV_GD_PATROLEVENT", "EventCode", out err))
                        {
                            // "PE", the last two digits of the current year, then the identity
                            // padded to seven digits: identity 42 ends in 0000042. Identities
                            // above 9999999 just produce more digits.
                            string EventCode = "PE" + System.DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", svrID);
                            string sql = string.Format("update CIV_GD_PATROLEVENT set EventCode = '{0}' where ID = {1}", EventCode, objEventID);
                            // The update's result is not checked; the event already counts as
                            // reported once the insert returned an identity.
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                        // On success ResultCode is the new event id and ResultMessage stays empty.
                        result.ResultCode = svrID;
                        return result;
                    }
                }
            }
            catch (Exception err1)
            {
                // Both an exception and a missing or non-positive identity end in the -1 result
                // below.
                err = err1.Message;
            }
            result.ResultCode = -1;
            result.ResultMessage = err;
            return result;
        }

        /// <summary>
        /// Reports a self-found problem as an event and at once turns it into a repair case with a
        /// running work order flow. When the case list table has a CASECODE column,
        /// ReportSelfCaseV2 does the work; otherwise EventManageOper is used here. On success
        /// ResultCode is the event id from ReportEvent. Failures inside return -1, and any
        /// exception, including one thrown inside ReportSelfCaseV2, returns -100.
        /// </summary>
        public static Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item)
        {
            Result<string> result = new Result<string>();
            try
            {
                string err;
                if (DatabaseHelper.Instance.ExistColumn("CIV_GD_WX_CASELIST", "CASECODE", out err))
                {
                    return ReportSelfCaseV2(dispatchMan, dispatchManID, item);
                }
                else
                {

                result.ResultCode = 1;

                result = ReportEvent(item);
                // From here the item carries the new event id, or the negative code on failure,
                // and the case's EventID is taken from it.
                item.ID = result.ResultCode.ToString();
                //事件上报失败则直接返回错误
                if (result.ResultCode < 0)
                {
                    return result;
                }

                int svrID = result.ResultCode;

                string outMsgErr;
                string outMsg;
                EventManageOper oper = new EventManageOper();
                
                // Source, form, self-check origin and a 24-hour level are fixed. The reporter's
                // team name fills the group, station and both department fields.
                MapgisCity_BRITENIX_Product.CaseItem newItem = new MapgisCity_BRITENIX_Product.CaseItem();
                newItem.EventID = item.ID;
                
                newItem.EventSource = "巡线上报";
                newItem.ReportMan = item.ReportName;
                newItem.ReportType = item.EventType;
                newItem.ReportContent = item.EventClass;
                newItem.ReportGroup = item.DistrictName;
                newItem.ReportForm = "PDA上报";
                newItem.ReportSource = "自查";
                newItem.Level = "24小时";
                newItem.Receivetime = item.ReportTime;
                newItem.OccurTime = item.ReportTime;
                newItem.ReportST = item.DistrictName;
                newItem.ReportDepartment = item.DistrictName;
                newItem.AcceptDepartment = item.DistrictName;
                newItem.Address = item.Address;
                newItem.Remark = item.Description;
                newItem.Position = item.Position;
                newItem.Picture = item.ImageUrl;
                newItem.Recording = item.AudiosUrl;

                // Saving may return several cases; only the first one's CaseID is used to start
                // the flow.
                List<MapgisCity_BRITENIX_Product.CaseItem> newCaseItems = oper.SaveCaseInfo(newItem, false, out outMsg, out outMsgErr);
                // A non-empty error text or an empty list both count as failure.
                if (!String.IsNullOrEmpty(outMsgErr)||newCaseItems.Count<1)
                {
                    result.ResultCode = -1;
                    result.ResultMessage = outMsgErr;
                    return result;
                }
                else
                {
                    newCaseItems[0].Level = "24小时";
                    // Starts the flow for the first saved case, passing the event id.
                    // dispatchManID is passed both as the id and again as the following argument.
                    // A return below 1 means the launch failed.
                    if(oper.LaunchWXFlow(dispatchMan, dispatchManID,"维修工单流程", dispatchManID.ToString(),newCaseItems[0].CaseID,svrID.ToString(),"",out outMsg,out outMsgErr)<1)
                    {
                        result.ResultCode = -1;
                        result.ResultMessage = outMsgErr;
                        return result;
                    }
                }
            }

            }
            catch (Exception err)
            {
                result.ResultCode = -100;
                result.ResultMessage = err.Message;
            }

            return result;
        }

        /// <summary>
        /// Runs the same steps as the older branch of ReportSelfCase with EventManageOperV2 and
        /// CaseItemV2: report the event, save the case, launch the repair flow. Its case fields
        /// differ: it adds an emergency level, stores the level as "24", puts the description in
        /// Description rather than Remark and sets no receive time. It has no try/catch, so
        /// exceptions pass up to the caller.
        /// </summary>
        public static Result<string> ReportSelfCaseV2(string dispatchMan, string dispatchManID, EventItem item)
        {
            Result<string> result = new Result<string>();
            result.ResultCode = 1;

            result = ReportEvent(item);
            item.ID = result.ResultCode.ToString();
            //事件上报失败则直接返回错误
            if (result.ResultCode < 0)
            {
                return result;
            }

            int svrID = result.ResultCode;

            string outMsgErr;
            string outMsg;
            EventManageOperV2 oper = new EventManageOperV2();

            CaseItemV2 newItem = new CaseItemV2();
            newItem.EventID = item.ID;

            newItem.EventSource = "巡线上报";
            newItem.ReportMan = item.ReportName;
            newItem.ReportType = item.EventType;
            newItem.ReportContent = item.EventClass;
            
            newItem.ReportForm = "PDA上报";
            newItem.ReportSource = "自查";
            newItem.ReportGroup = item.DistrictName;
            newItem.EmergencyLevel = "一般";
            newItem.Level = "24";
            newItem.OccurTime = item.ReportTime;
            newItem.ReportST = item.DistrictName;
            newItem.ReportDepartment = item.DistrictName;
            newItem.AcceptDepartment = item.DistrictName;
            newItem.Address = item.Address;
            newItem.Description = item.Description;
            newItem.Position = item.Position;
            newItem.Picture = item.ImageUrl;
            newItem.Recording = item.AudiosUrl;

            // This save takes no flag argument; failure is judged as before, by error text or an
            // empty list.
            List<CaseItemV2> newCaseItems = oper.SaveCaseInfo(newItem, out outMsg, out outMsgErr);
            if (!String.IsNullOrEmpty(outMsgErr) || newCaseItems.Count < 1)
            {
                result.ResultCode = -1;
                result.ResultMessage = outMsgErr;
                return result;
            }

            if (oper.LaunchWXFlow(dispatchMan, dispatchManID, "维修工单流程", dispatchManID.ToString(), newCaseItems[0].CaseID, svrID.ToString(), "", out outMsg, out outMsgErr) < 1)
            {
                result.ResultCode = -1;
                result.ResultMessage = outMsgErr;
                return result;
            }

            // ResultCode is still the event id returned by ReportEvent.
            return result;
        }
    }
}
