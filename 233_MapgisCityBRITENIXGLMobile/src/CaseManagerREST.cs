/*
 * Exposes the case and event operations as a service implementing ICaseManagerREST; each method
 * passes its arguments straight to CaseManage or EventManage and returns that result unchanged.
 * GetNewMsgCount alone builds its own reply, wrapping the count of new repair orders as a tip
 * message. Status and Results<T> are plain reply shapes whose constructors fill in defaults.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using DatabaseDAL;
using Peldavia.MapGISCitySvr.CoorTrans;
using Robot;
using CityServer.Lawer;
using MapgisCity_BRITENIX_Product;

namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class CaseManagerREST : ICaseManagerREST
    {
        /// <summary>
        /// Always reports success with one TipMessage; a blank user ID or a failed query appears
        /// only as Count 0 with an empty UidList, because GetWXCaseListNum returns 0 in those
        /// cases.
        /// </summary>
        public ResultData<TipMessage> GetNewMsgCount(string UserID)
        {
            ResultData<TipMessage> result = new ResultData<TipMessage>();
            TipMessage newMsg = new TipMessage();
            List<string> caseIDs = new List<string>();

            newMsg.Count = MapgisCity_BRITENIX_GL_Mobile.CaseManage.GetWXCaseListNum(UserID,out caseIDs);
            newMsg.Desc = "维修工单";
            newMsg.UidList = caseIDs;
            newMsg.ModuleName = "维修工单";
            result.DataList.Add(newMsg);

            result.ResultCode = (int)ResultCode.Sucessful;
            result.ResultMessage = "获取新消息数量成功";
            return result;
        }

        /// <summary>
        /// 获取上报内容类型
        /// </summary>
        /// <returns></returns>
        public Result<EventType> GetContentType()
        {
            return EventManage.GetContentType();
        }

        /// <summary>
        /// 获取上报类型
        /// </summary>
        /// <returns></returns>
        public Result<EventType> GetEventType()
        {
            return EventManage.GetEventType();
        }

        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Result<string> ReportEvent(EventItem item)
        {
            return EventManage.ReportEvent(item);
        }

        /// <summary>
        /// 代为申报工单
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item)
        {
            return EventManage.ReportSelfCase(dispatchMan, dispatchManID, item);
        }

        /// <summary>
        /// 获取工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public Result<CaseItem> GetWXCaseList(string UserID, string NodeName)
        {
            // An empty NodeName falls back downstream to the 工单维修 activity.
            return CaseManage.GetWXCaseList(UserID, NodeName);
        }

        /// <summary>
        /// 工单退单
        /// </summary>
        /// <param name="CaseID"></param>
        /// <param name="ID0"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Result<string> CaseHandBack(int CaseID, long ID0, string option)
        {
            // Stops at the first failing step; deletions already made stay in place.
            return CaseManage.CaseHandBack(CaseID,ID0,option);
        }

        /// <summary>
        /// 工单完工并移交
        /// </summary>
        /// <param name="ID0"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public Result<string> CaseHandOver(long ID0, ReportItem item)
        {
            // Completion is refused unless a 处理 step row already exists for item.CaseID.
            return CaseManage.CaseHandOver(ID0,item);
        }
        /// <summary>
        /// 阅单
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Result<string> ReadGD(ReportItem item)
        {
            return CaseManage.ReadGD(item);
        }

        /// <summary>
        /// 受理
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Result<string> Accept(ReportItem item)
        {
            return CaseManage.Accept(item);
        }

        public Result<string> ReportArrive(ReportItem item)
        {
            return CaseManage.ReportArrive(item);
        }

        public Result<string> ReportProcess(ReportItem item)
        {
            return CaseManage.ReportProcess(item);
        }

        public ResultData<string> FetchPatrolList2(string uid, string type, string startTime, string endTime, int startIndex, int endIndex)
        {
           return CaseManage.FetchPatrolList2(uid,type,startTime,endTime,startIndex,endIndex);
        }
      
    }


    public class Status
    {
        /// <summary>
        /// A new Status starts with code "0001" and an empty error message.
        /// </summary>
        public Status()
        {
            this.statusCode = "0001";
            this.errMsg = "";
        }
        public string statusCode { set; get; }
        public string errMsg { set; get; }
    }

    public class Results<T>
    {
        /// <summary>
        /// Starts with a default Status, an empty list and a page index and record count of zero,
        /// so a reply always has these members filled.
        /// </summary>
        public Results()
        {
            this.say = new Status();
            this.getMe = new List<T>();
            this.currentPageIndex = 0;
            this.totalRcdNum = 0;
        }

        public Status say { set; get; }
        public List<T> getMe { set; get; }
        public int currentPageIndex { set; get; }
        public int totalRcdNum { set; get; }
    }
}
