/*
 * Service facade for the mobile repair-work-order client: each public method implements one
 * operation of ICaseManagerREST and forwards to a static helper. EventManage handles event types
 * and event reports, and CaseManage handles the work-order list and its steps. Only GetNewMsgCount
 * builds its own reply; every other method returns the helper's Result unchanged, so result codes
 * and messages are decided there. ReportItem carries the input for the per-order actions: reading,
 * accepting, arriving and reporting progress.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer;
using System.ServiceModel.Channels;
using Robot;
using CityServer.Lawer;

using MapgisCity_BRITENIX_GL_Mobile;
using CaseItem = MapgisCity_BRITENIX_GL_Mobile.CaseItem;
using EventType = MapgisCity_BRITENIX_GL_Mobile.EventType;
using MsgCountItem = MapgisCity_BRITENIX_GL_Mobile.MsgCountItem;
using GalroRex_Mobile;
using CaseManage = GalroRex_Mobile.CaseManage;
using ICaseManagerREST = GalroRex_Mobile.ICaseManagerREST;

namespace MapgisCity_ELRINIX_Mobile
{
    /// <summary>
    /// 维修工单
    /// </summary> 
    public class CaseManagerREST : ICaseManagerREST
    {
        /// <summary>
        ///  获取新消息数量
        /// </summary>
        public ResultData<TipMessage> GetNewMsgCount(string UserID)
        {
            // Builds a reply with a single entry that counts the user's repair orders.
            ResultData<TipMessage> ret = new ResultData<TipMessage>();
            TipMessage msg = new TipMessage();
            List<string> ids = new List<string>();
            // The ids argument is an out parameter, so GetWXCaseListNum assigns its own list and
            // the one created above is replaced rather than added to.
            msg.Count = CaseManage.GetWXCaseListNum(UserID,out ids);
            msg.Desc = "维修工单";
            msg.UidList = ids;
            msg.ModuleName = "维修工单";
            ret.DataList.Add(msg);            
            // ResultCode is set to 1 on every path that reaches here; an exception from the count
            // call propagates out instead of being reported in the reply.
            ret.ResultCode = 1;
            ret.ResultMessage = "获取新消息数量成功";
            return ret;
        }

        #region 项目和任务

        /// <summary>
        /// 获取事件类型
        /// </summary>
        public Result<EventType> GetEventType()
        {
            return EventManage.GetEventType();
        }        

        #endregion

        #region 案件信息

        /// <summary>
        /// 上报事件
        /// </summary>
        public Result<string> ReportEvent(EventItem item)
        {
            return EventManage.ReportEvent(item);
        }

        /// <summary>
        /// 自行处理
        /// </summary>
        public Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item)
        {
            return EventManage.ReportSelfCase(dispatchMan, dispatchManID, item);
        }
        #endregion
        #region 案卷信息
        /// <summary>
        /// 获取案件工单信息
        /// </summary>
        public Result<CaseItem> GetWXCaseList(string UserID)
        {
            return CaseManage.GetWXCaseList(UserID);        
        }

        /// <summary>
        /// 退回
        /// </summary>
        public Result<string> CaseHandBack(int CaseID, long ID0, string option)
        {
            // CaseID arrives as an int and ID0 as a long, while the case record stores both as
            // strings, so the client converts them.
            return CaseManage.CaseHandBack(CaseID, ID0, option);
        }

        /// <summary>
        /// 转交
        /// </summary>
        public Result<string> CaseHandOver(long ID0, ReportItem item)
        {
            return CaseManage.CaseHandOver(ID0, item);
        }

        /// <summary>
        /// 读工单
        /// </summary>
        public Result<string> ReadGD(ReportItem item)
        {
            // Reading, accepting, arriving and progress reporting all take the same ReportItem,
            // and CaseManage decides which of its fields each step uses.
            return CaseManage.ReadGD(item);
        }
        /// <summary>
        /// 接单
        /// </summary>
        public Result<string> Accept(ReportItem item)
        {
            return CaseManage.Accept(item);
        }
        /// <summary>
        /// 到场到位
        /// </summary>
        public Result<string> ReportArrive(ReportItem item)
        {
            return CaseManage.ReportArrive(item);
        }

        /// <summary>
        /// 上报进度
        /// </summary>
        public Result<string> ReportProcess(ReportItem item)
        {
            return CaseManage.ReportProcess(item);
        }

        #endregion
        
    }
    /// <summary>
    /// 上报类
    /// </summary>
    public class ReportItem
    {
        /// <summary>
        /// caseId
        /// </summary>
        private string _CaseID;

        /// <summary>
        /// The case ID is text here even though CaseHandBack takes it as an int.
        /// </summary>
        public string CaseID
        {
            get { return _CaseID; }
            set { _CaseID = value; }
        }

        /// <summary>
        /// 上报类型 1:开始维修；2:上报进度
        /// </summary>
        private string _ReportType;

        /// <summary>
        /// Kept as text, so the client sends "1" or "2" as strings, not as numbers.
        /// </summary>
        public string ReportType
        {
            get { return _ReportType; }
            set { _ReportType = value; }
        }

        /// <summary>
        /// 上报图片
        /// </summary>
        private string _Picture;

        public string Picture
        {
            get { return _Picture; }
            set { _Picture = value; }
        }

        /// <summary>
        /// 上报录音
        /// </summary>
        private string _Recording;

        public string Recording
        {
            get { return _Recording; }
            set { _Recording = value; }
        }

        /// <summary>
        /// 上报人ID
        /// </summary>
        private string _ReportManID;

        public string ReportManID
        {
            get { return _ReportManID; }
            set { _ReportManID = value; }
        }

        /// <summary>
        /// 上报人名称
        /// </summary>
        private string _ReportMan;

        public string ReportMan
        {
            get { return _ReportMan; }
            set { _ReportMan = value; }
        }
        /// <summary>
        /// 上报时间
        /// </summary>
        private string _ReportTime;

        /// <summary>
        /// Stored as text with no format enforced here.
        /// </summary>
        public string ReportTime
        {
            get { return _ReportTime; }
            set { _ReportTime = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        private string _Description;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
    }

}
