/*
 * Builds the event-type tree from the system dictionaries and records patrol events in the patrol
 * database, and can turn an event straight into a repair work order. ReportEvent is the base step:
 * it resolves the reporter's district, inserts the event and returns the new identity in
 * ResultCode. ReportSelfCase runs ReportEvent, then saves a case built from the same EventItem and
 * launches the repair workflow. It stops at the first failing step, so an event can exist without
 * a case, or a case without a flow. Failures return ResultCode -1 with the error message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MapgisCity_ELRINIX;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

using MapgisCity_BRITENIX_GL_Mobile;
using CaseItem = MapgisCity_BRITENIX_GL_Mobile.CaseItem;
using EventType = MapgisCity_BRITENIX_GL_Mobile.EventType;
using MsgCountItem = MapgisCity_BRITENIX_GL_Mobile.MsgCountItem;

namespace MapgisCity_ELRINIX_Mobile
{
    public class EventManage
    {
        /// <summary>
        /// 获取事件类型
        /// </summary>
        public static Result<EventType> GetEventType()
        {
            // ResultCode starts at 1 and drops to -1 only in the catch; an exception while
            // building the tree discards the partial list.
            Result<EventType> ret = new Result<EventType>();
            ret.ResultCode = 1;
            try
            {
                List<DataDict> _dicts = WorkFlowSupport.GetSysDictionary("维修工单上报类型");//"维修工单上报类型"
                List<DataDict> _dictss = WorkFlowSupport.GetSysDictionary("维修工单上报内容");//"维修工单上报内容"

                List<EventType> ProTypeList = new List<EventType>();
                // Every type row is compared with every content row, so the cost is types ×
                // contents: 3 types and 20 contents make 60 comparisons. A content row that
                // matches no type is dropped, and one whose NODENAME matches two types appears
                // under both.
                for (int i = 0; i < _dicts.Count; i++)
                {
                    DataDict _dictType = _dicts[i];
                    EventType _type = new EventType();
                    _type.NODEID = _dictType.NODEID.ToString();
                    _type.NODENNAME = _dictType.NODENAME;
                    _type.ORDERID = _dictType.ORDERID;

                    _type.SubItem = new List<EventType>();
                    for (int j = 0; j < _dictss.Count; j++)
                    {
                        DataDict _dictSubType = _dictss[j];
                        if (_dictType.NODENAME == _dictSubType.NODENAME)
                        {
                            EventType _subType = new EventType();
                            _subType.NODEID = _dictSubType.NODEID.ToString();
                            // The child's display text comes from NODEVALUE, because a content
                            // row's NODENAME holds the parent's name that is used for matching.
                            _subType.NODENNAME = _dictSubType.NODEVALUE;
                            _subType.ORDERID = _dictSubType.ORDERID;
                            _type.SubItem.Add(_subType);
                        }
                    }
                    ProTypeList.Add(_type);
                }

                ret.resultContent = ProTypeList.ToArray();
            }
            catch (Exception ex)
            {
                ret.ResultCode = -1;
                ret.ResultMessage = ex.Message;
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, turning
            // O'Neil into O''Neil. A null input stays null, and string.Format renders it as empty
            // text, so the column receives ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 上报事件
        /// 返回eventID
        /// </summary>
        public static Result<string> ReportEvent(EventItem item)
        {
            Result<string> ret = new Result<string>();
            ret.ResultCode = 1;
            string err = "";
            //驻地
            string query = string.Format(@"
            select t3.名称 from 
            FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
            where 
            t1.用户ID = t2.用户ID 
            and t2.机构ID = t3.机构ID
            and t3.类型 = 1
            and t1.用户ID = '{0}'", SqlText(item.ReportID));

            // Looks up the name of a type-1 group linked to the reporter through the user-role
            // table. If several groups match, the first row wins; if none match, DistrictName
            // keeps whatever the client sent.
            System.Data.DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(query, out err);
            if (dt != null && dt.Rows.Count > 0)
            {
                item.DistrictName = dt.Rows[0]["名称"].ToString();
            }
            // Overwrites the client's time with the server's local time in the current culture's
            // default text format.
            item.ReportTime = DateTime.Now.ToString();
            // SELECT @@IDENTITY runs in the same batch as the insert, so ExecuteScalar returns the
            // new row's ID.
            query = @"insert into CIV_GD_PATROLEVENT
            (EVENTSTATE, EVENTTYPE, EVENTCLASS, DISTRICTNAME, ADDRESS
            ,DESCRIPTION, IMAGES, AUDIOS, REPORTERID
            ,REPORTERNAME, REPORTTIME, POSITION)
            VALUES ('未处理','{0}','{1}','{2}','{3}'
            ,'{4}','{5}', '{6}','{7}'
            ,'{8}', '{9}', '{10}');SELECT @@IDENTITY";
            query = string.Format(query
                , SqlText(item.EventType)
                , SqlText(item.EventClass)
                , SqlText(item.DistrictName)
                , SqlText(item.Address)
                , SqlText(item.Description)
                , SqlText(item.ImageUrl)
                , SqlText(item.AudiosUrl)
                , SqlText(item.ReportID)
                , SqlText(item.ReportName)
                , SqlText(item.ReportTime)
                , SqlText(item.Position));

            Object _o = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar(query, out err);
            // Convert.ToInt32 turns a null scalar into 0, which the check below treats as failure;
            // item.ID is assigned before that check, so after a failure it can read "0".
            int retCode = Convert.ToInt32(_o);
            item.ID = retCode.ToString();
            if (retCode < 1 || err != "")
            {
                ret.ResultCode = -1;
                ret.ResultMessage = err;
                return ret;
            }
            else
            {
                // On success the new event ID is returned through ResultCode, not through the
                // result content.
                ret.ResultCode = retCode;
                return ret;
            }
        }

        /// <summary>
        /// 自行处理
        /// </summary>
        public static Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item)
        {
            Result<string> ret = new Result<string>();
            ret.ResultCode = 1;
            // Inserts the event first; a positive ResultCode from it is the event ID used to
            // launch the flow.
            ret = ReportEvent(item);
            string ErrMessage = "";
            string StrFileName = "";
            if (ret.ResultCode < 0)
            {
                return ret;
            }
            int EventID = ret.ResultCode;

            EventManageOper _oper = new EventManageOper();

            
            // Builds the case from the event: the district fills the region, the reporting
            // department and the accepting department, and the report time fills both the receive
            // time and the occur time. Source, form and report source are fixed values for a
            // self-found patrol report.
            MapgisCity_BRITENIX_Product.CaseItem _case = new MapgisCity_BRITENIX_Product.CaseItem();
            _case.EventID = item.ID;//事件ID
            _case.EventSource = "巡线上报";
            _case.ReportMan = item.ReportName;
            _case.ReportType = item.EventType;
            _case.ReportContent = item.EventClass;
            _case.ReportForm = "PDA上报";
            _case.ReportSource = "自查";
            _case.Receivetime = item.ReportTime;
            _case.OccurTime = item.ReportTime;
            _case.ReportST = item.DistrictName;
            _case.ReportDepartment = item.DistrictName;
            _case.AcceptDepartment = item.DistrictName;
            _case.Address = item.Address;
            _case.Remark = item.Description;            
            _case.Position = item.Position;
            _case.Picture = item.ImageUrl;
            _case.Recording = item.AudiosUrl;
           


            // Either an error message or an empty returned list counts as failure, and the event
            // row already inserted stays in place.
            List<MapgisCity_BRITENIX_Product.CaseItem> caseList = _oper.SaveCaseInfo(_case, out StrFileName, out ErrMessage);
            if (!String.IsNullOrEmpty(ErrMessage) || caseList.Count < 1)
            {
                ret.ResultCode = -1;
                ret.ResultMessage = ErrMessage;
                return ret;
            }


            //发起流程
            int taskid = _oper.LaunchWXFlow(dispatchMan, dispatchManID,
                "维修工单流程", dispatchManID.ToString(), EventID.ToString(), caseList[0].CaseID, "", out StrFileName, out ErrMessage);
            // LaunchWXFlow receives dispatchManID twice, along with the event ID and the first
            // saved case's CaseID; a task ID below 1 is treated as a failed launch.
            if (taskid < 1)
            {
                ret.ResultCode = -1;
                ret.ResultMessage = ErrMessage;
                return ret;
            }

            // On success the Result from ReportEvent is returned, so ResultCode still holds the
            // event ID.
            return ret;
        }
    }
}
