/*
 * Exposes the MiveLor business operations as a WCF web service. Almost every endpoint is a
 * one-line pass-through to a static module class such as WaitGDList, OffGD, DelayGD, StatisticGD
 * or PDAInteractiveModule, and it returns that module's result object unchanged. Every operation
 * carries a CityOperationInterceptor attribute: most are marked NeedLogin, two are NeedAdmin and
 * two are NoLog. The class holds no fields, so calls share no state and need no order among
 * themselves. Only XDResponse, PDAFetchFeedback and PDAFetchProcedure hold logic here: the first
 * checks input and routes by agreement, and the other two resolve a case number to an id directly
 * in the database before turning a ResultDataTable into a ResultData<string>.
 */
using CitySvr_Biz_MiveLor.Entity;
using CitySvr_Biz_MiveLor.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using CitySvr_Biz_MiveLor.Enums;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;

namespace CitySvr_Biz_MiveLor.Common
{
    /// <summary>
    /// 菜单功能

    /// </summary>
    [ServiceContract]
    public class MiveLorRest
    {
        /// <summary>
        /// Builds a fixed reply with ResultCode 200 and a constant message, touching no module or
        /// database. Because it carries the same NeedLogin marking as the real operations, a client
        /// can call it to check that the service answers.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultData<string> HelloWorld()
        {
            ResultData<string> resultData = new ResultData<string>
            {
                ResultCode = 200,
                ResultMessage = "Congratulations！this is from BizBRARILINRest"
            };

            return resultData;
        }

        /*工单操作Api*/
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultData<string> FetchAllWaitList(string role, string level, string departCode, string uid, string isEmergency)
        {
            // WebGet without a UriTemplate binds each parameter from the query string by its name,
            // so all five filters arrive as strings; any conversion is left to WaitGDList.
            return WaitGDList.FetchAllWaitList(role, level, departCode, uid, isEmergency);
        }

        /// <summary>
        /// Here uid is an int, so WCF must convert the query value before the method runs, and a
        /// non-numeric uid never reaches HasDispactGD.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllHasDisPactGDList(string level, int uid)
        {
            return HasDispactGD.FetchAllHasDisPactGDList(level, uid);
        }

        /// <summary>
        /// Here level and uid are ints while role and departCode stay strings. It uses the same
        /// WaitGDList class as FetchAllWaitList but returns a ResultDataTable instead of a
        /// ResultData&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllQXZOrQXYList(string role, int level, string departCode, int uid)
        {
            return WaitGDList.FetchAllQXZOrQXYList(role, level, departCode, uid);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchOneWaitGD(int ID)
        {
            return WaitGD.FetchOneWaitGD(ID);
        }

        /// <summary>
        /// Forwards level, departCode and uid as strings, while the sibling
        /// FetchSomeGDHasDispactAllTask takes uid as an int, so the same uid text must parse as a
        /// number only for that one.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchSomeGDAllTask(int GDID, string level, string departCode, string uid)
        {
            return WaitGDList.FetchSomeGDAllTaskPointList(GDID, level, departCode, uid);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchSomeGDHasDispactAllTask(int GDID, string level, int uid)
        {
            return HasDispactGD.FetchAllHasDisPactGDTaskPointList(GDID, level, uid);
        }

        /// <summary>
        /// The OperateGDEntity is deserialized from the POST body, the UriTemplate fixes the path
        /// to ModifyState, and the whole entity goes to GDOperate with no checks here.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "ModifyState")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable ModifyState(OperateGDEntity wgd)
        {
            return GDOperate.ModifyState(wgd);
        }

        /// <summary>
        /// Takes a list in one body, so several Assign entities travel in a single request and are
        /// handed to WaitGDList together.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "Assign")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData Assign(List<CitySvr_Biz_MiveLor.Entity.Assign> ae)
        {
            return WaitGDList.Assign(ae);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "ApplyDelay")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData ApplyDelay(CitySvr_Biz_MiveLor.Entity.ApplyDelay ad)
        {
            return WaitGDList.ApplyDelay(ad);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "ApplyBack")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData ApplyBack(CitySvr_Biz_MiveLor.Entity.ApplyBack ab)
        {
            return WaitGDList.ApplyBack(ab);
        }

        /// <summary>
        /// Uses WebInvoke with Method GET instead of WebGet, so gdid is read from the query
        /// variable named in the UriTemplate and passed on as a string.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "SetEmergency?gdid={gdid}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData SetEmergency(string gdid)
        {
            return WaitGDList.SetEmergency(gdid);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "BateBack2PDA")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData BateBack2PDA(BateBackEntity bate)
        {
            return WaitGDList.BateBack2PDA(bate);
        }

        /// <summary>
        /// Takes input from two places. gdid is bound from the query string in the UriTemplate, and
        /// fbInfo, the only parameter not named in the template, is read from the POST body.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",UriTemplate = "FBInfoPlug?gdid={gdid}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData FBInfoPlug(string gdid, PlugFBInfo fbInfo)
        {
            return WaitGDList.FBInfoPlug(gdid, fbInfo);
        }

        /// <summary>
        /// The template binds uid, level and departCode by name, not by position. level and uid are
        /// ints that WCF converts before the call.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "FetchAllHasApplyYQGDList?uid={uid}&level={level}&departCode={departCode}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllHasApplyYQGDList(int uid, int level, string departCode)
        {
            return DelayGD.FetchAllHasApplyYQGDList(uid, level, departCode);
        }


        /// <summary>
        /// Same query shape and argument order as FetchAllHasApplyYQGDList, but served by BackGD.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "FetchAllHasApplyTDGDList?uid={uid}&level={level}&departCode={departCode}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllHasApplyTDGDList(int uid, int level, string departCode)
        {
            return BackGD.FetchAllHasApplyTDGDList(uid, level, departCode);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllApplyXDGDList(string level, string uid)
        {
            return OffGD.FetchAllApplyXDGDList(level, uid);
        }


        /// <summary>
        /// Returns early with an error for a missing or empty list. Otherwise the first element
        /// alone decides the outcome: its meto must not be blank, and its isAgree value sends the
        /// whole list either to OffGD.SetUp or to OffGD.SetDown.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "XDResponse")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData XDResponse(List<FeedBack> fbList)
        {
            if (fbList == null || fbList.Count == 0)
            {
                ResultWithoutData rs = new ResultWithoutData();
                rs.Exception(new Exception("参数错误"));
                return rs;
            }
            else
            {
                // Only the first element is inspected. Later elements are neither validated nor
                // able to change the routing.
                FeedBack fb = fbList[0];
                if (string.IsNullOrWhiteSpace(fb.meto))
                {
                    ResultWithoutData rs = new ResultWithoutData();
                    rs.Exception(new Exception("销单意见不能为空!"));
                    return rs;
                }
                else
                    if (fb.isAgree == 1)
                        return OffGD.SetUp(fbList);
                    else
                        return OffGD.SetDown(fbList);
            }
        }

        /// <summary>
        /// All twelve filters, including startTime and endTime, arrive as unparsed strings and are
        /// forwarded to QueryGD in the same order, so adding a filter means changing both
        /// signatures in step.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable Query(string role, string level, string taskNo, string hotLineNo, string address, string startTime, string endTime, string handLevel,string eventSource,string area,string menu,string reflectType)
        {
            return QueryGD.Query(role, level, taskNo, hotLineNo, address, startTime, endTime, handLevel, eventSource,area,menu,reflectType);
        }

        /// <summary>
        /// Returns a RepairUserList instead of the ResultDataTable used by the other list
        /// endpoints.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public RepairUserList FetchRepairUserList(int uid)
        {
            return RepairUserGD.FetchRepairUserList(uid);
        }

        /// <summary>
        /// The public operation name FetchAllDoneGDList maps to DoneGD.GetAllDoneGDList, with
        /// level, uid and departCode passed in that order.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchAllDoneGDList(string level, string uid, string departCode)
        {
            return DoneGD.GetAllDoneGDList(level, uid, departCode);
        }

        /// <summary>
        /// Calls the one-argument FetchSomeGDAllFeedBack. PDAFetchFeedback below reaches the same
        /// data through a two-argument call with 1 as the extra value.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchSomeGDAllFeedBack(int GDID)
        {
            return FeedBackGD.FetchSomeGDAllFeedBack(GDID);
        }

        /// <summary>
        /// Only the GDID and curSLRY fields of the posted Transfor entity are forwarded; any other
        /// field in the body is ignored here.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "Transfor")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable Transfor(Transfor t)
        {
            return WaitGDList.Transfor(t.GDID,t.curSLRY);
        }

        /// <summary>
        /// Marked NeedAdmin, unlike the neighbouring list endpoints, which are marked NeedLogin.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedAdmin)]
        public ResultDataTable FetchGDNum(string role, int level, string departCode, int uid)
        {
            return GDOperate.FetchGDNum(role, level, departCode, uid);
        }

        /// <summary>
        /// The public name FetchReportNeedInfo maps to OffGD.ReportToPGY, and the case number is
        /// passed through unchanged.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchReportNeedInfo(string caseNo)
        {
            return OffGD.ReportToPGY(caseNo);
        }

        #region 统计代码
        /// <summary>
        /// sIndex and eIndex are ints, so WCF converts them before the call. They are forwarded
        /// with the filters to StatisticGD.GetStatistic.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchGDStatistic(int level, string companyName, int userID, string GDState, string startTime, string endTime,int sIndex,int eIndex)
        {
            return StatisticGD.GetStatistic(level, companyName, userID, GDState, startTime, endTime,  sIndex,  eIndex);
        }

        #region 无障碍统计
        /// <summary>
        /// 按话务统计
        /// </summary>
        /// <param name="level"></param>
        /// <param name="uid"></param>
        /// <param name="eventSource"></param>
        /// <param name="GDType"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="area"></param>
        /// <param name="fyType"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable GetWX_StatisticList(int level, int uid, string eventSource, int GDType, string sTime, string eTime,string area,string fyType)
        {
            return StatisticGD.GetWX_StatisticList(level,uid,eventSource,GDType,sTime,eTime,area,fyType);
        }
        /// <summary>
        /// 按话务统计报表
        /// </summary>
        /// <param name="level"></param>
        /// <param name="uid"></param>
        /// <param name="eventSource"></param>
        /// <param name="GDType"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="area"></param>
        /// <param name="fyType"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable WX_StatisticListReport(int level,int uid,string eventSource,int GDType,string sTime,string eTime,string area,string fyType)
        {
            // Takes the same eight arguments in the same order as GetWX_StatisticList, so a client
            // can send an identical query string to both and only the StatisticGD method differs.
            return StatisticGD.WX_StatisticListReport(level,uid,eventSource,GDType,sTime,eTime,area,fyType);
        }

        /// <summary>
        /// 按办理人统计工单
        /// </summary>
        /// <param name="level"></param>
        /// <param name="uid"></param>
        /// <param name="eventSource"></param>
        /// <param name="GDType"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="area"></param>
        /// <param name="fyType"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable GetReceive_StatisticList(int level, int uid, string eventSource, int GDType, string sTime, string eTime,string area,string fyType)
        {
            return StatisticGD.GetReceive_StatisticList(level,uid,eventSource,GDType,sTime,eTime,area,fyType);
        }
        /// <summary>
        /// 按办理人统计工单报表
        /// </summary>
        /// <param name="level"></param>
        /// <param name="uid"></param>
        /// <param name="eventSource"></param>
        /// <param name="GDType"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="area"></param>
        /// <param name="fyType"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable Receive_StatisticListReport(int level,int uid,string eventSource,int GDType,string sTime,string eTime,string area,string fyType)
        {
            // Mirrors GetReceive_StatisticList argument for argument, so the list and report calls
            // take the same query string.
            return StatisticGD.Receive_StatisticListReport(level,uid,eventSource,GDType,sTime,eTime,area,fyType);
        }
        #endregion

        /// <summary>
        /// 图片转Base64字符串

        ///根据URL地址获取图片
        /// </summary>
        /// <param name="imgUrl">图片地址</param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData ImgToBase64String(string imgUrl)
        {
            // The URL is passed as given, and the Base64 result comes back wrapped in a
            // ResultWithoutData built by ToolBar.
            return ToolBar.ImgToBase64String(imgUrl);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchSomeGDFlows(int GDID)
        {
            // Flow.FetchSomeGDFlows is also reached by PDAFetchProcedure, which first resolves a
            // case number to the id used here.
            return Flow.FetchSomeGDFlows(GDID);
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchInnerAreaManage()
        {
            // Takes no arguments, so every caller gets the same forwarded result.
            return WaitGDList.FetchInnerAreaManage();
        }
        #endregion

        #region 派工单时添加相关信息（户数，砂浆用量）
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "AddInfo")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData AddInfo(AreaAndMaterial info)
        {
            // The posted AreaAndMaterial body goes to FeedBackGD.AddInfo, the same module class
            // that serves the feedback lists.
            return FeedBackGD.AddInfo(info);
        }
        #endregion

        #region 有问题的工单
        /// <summary>
        /// Returns a plain string from OffGD and is keyed by uid and GDID. SetPDA2CaseFinish below
        /// instead goes to PDAInteractiveModule and is keyed by case number.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string PDA2CaseFinish(int uid, int GDID, string meto)
        {
            return OffGD.PDA2CaseFinish(uid,GDID,meto);
        }
        #endregion

        #region get 坐标信息
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchSomeGDAllPositionXY(int GDID)
        {
            return GDOperate.FetchSomeGDAllPositionXY(GDID);
        }
        #endregion

        #region 之前申请过的 【对话信息】 type=1 延时   type=2特殊
        /// <summary>
        /// type is forwarded without a range check, so values other than those named in the region
        /// heading still reach DelayGD.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable GetSomeGDApplyTDOrYQDetail(int GDID, int type)
        {
            return DelayGD.GetSomeGDApplyTDOrYQDetail(GDID, type);
        }
        #endregion

        #region 调度员超时审核延时
        /// <summary>
        /// Returns DelayGD's int result bare, with no result object wrapped around it.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public int AfterPGCheckDelay(string CASENO)
        {
            return DelayGD.AfterPGCheckDelay(CASENO);
        }
        #endregion

        #region 平工单
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchPGCheckList(string level, string uid, string role,string GDState)
        {
            return PGCheck.FetchPGCheckList(level,uid,role,GDState);
        }
        #endregion

        #region 获取当前月份和剩余频次
        /// <summary>
        /// Marked NeedAdmin, like FetchGDNum.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedAdmin)]
        public ResultWithoutData GetCurrentMonthIndex(int GDID, string qxzName)
        {
            return ToolBar.GetCurrentMonthIndex(GDID, qxzName);
        }
        #endregion

        #region 新建工单
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "NewGD")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData NewGD(GDEntity gd)
        {
            return NewGDModule.NewGD(gd);
        }
        #endregion

        #region GIS 接口
        /// <summary>
        /// Marked NoLog instead of NeedLogin. It returns the string produced by Util.ImageByte2urls
        /// for the case number.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NoLog)]
        public string TransImg(string caseno)
        {
            return Util.ImageByte2urls.TransImg(caseno);
        }
        #endregion

        #region 平工单
        /// <summary>
        /// Also marked NoLog, with the department name as its only filter.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NoLog)]
        public ResultDataTable FetchZBYCheckList(string departName)
        {
            return ZBYCheckModule.FetchZBYCheckList(departName);
        }
        #endregion


        #region 作废工单
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultDataTable FetchInvalidGDList(string level, string uid, string role, string GDState)
        {
            return InvalidGD.FetchInvalidGDList(level, uid, role, GDState);
        }
        #endregion

        /// <summary>
        /// The two case numbers are forwarded in the same order to InvalidGD.HandInvalidGD.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultWithoutData HandInvalidGD(string caseno1, string caseno2)
        {
            return InvalidGD.HandInvalidGD(caseno1, caseno2);
        }
        [OperationContract]
        [System.ServiceModel.Web.WebGet]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultData<string> GetDicByName(string nodeName)
        {
            return ToolBar.GetDicByName(nodeName);
        }

        #region 手机客户端接口

        /// <summary>
        /// Returns the bare List&lt;string&gt; from GDOperate, so the caller receives the list
        /// itself with no result code around it.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "GetNextUndertakeman?ID0={ID0}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public List<string> GetNextUndertakeman(string ID0)
        {
            return GDOperate.GetNextUndertakeman(ID0);
        }

        #endregion 手机客户端接口

        #region PDA交互

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "SetPDA2CaseFinish?caseNo={caseNo}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string SetPDA2CaseFinish(string caseNo, string opinion)
        {
            return PDAInteractiveModule.SetPDA2CaseFinish(caseNo, opinion);
        }
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "SetPDA2CaseBack?caseNo={caseNo}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string SetPDA2CaseBack(string caseNo, string opinion)
        {
            return PDAInteractiveModule.SetPDA2CaseBack(caseNo, opinion);
        }

        /// <summary>
        /// yes is a path segment in the UriTemplate and must be a string, because WCF allows only
        /// string variables in path segments. caseNo, verifyMan and opinion come from the query
        /// string.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "PDAVerifyDelay/{yes}?caseNo={caseNo}&verifyMan={verifyMan}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string PDAVerifyDelay(string yes, string caseNo, string verifyMan, string opinion)
        {
            return PDAInteractiveModule.PDAVerifyDelay(yes, caseNo, verifyMan, opinion);
        }

        /// <summary>
        /// Same binding as PDAVerifyDelay: yes comes from the path and the other three from the
        /// query, forwarded to PDAInteractiveModule.PDAVerifyBack.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "PDAVerifyBack/{yes}?caseNo={caseNo}&verifyMan={verifyMan}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string PDAVerifyBack(string yes, string caseNo, string verifyMan, string opinion)
        {
            return PDAInteractiveModule.PDAVerifyBack(yes, caseNo, verifyMan, opinion);
        }

        /// <summary>
        /// Resolves a case number to its newest GD id, then loads that id's feedback and copies the
        /// rows into a ResultData&lt;string&gt;, turning every failure into an Exception result.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "PDAFetchFeedback?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultData<string> PDAFetchFeedback(string caseNo)
        {
            ResultData<string> rsData = new ResultData<string>();
            // top(1) with order by id desc picks the highest id among rows with this CASENO and
            // [是否存在]=1. For example, if ids 12 and 40 both match, 40 is used.
            string sql = "select top(1) id from [CIV_GD_WX_CASELIST] where [CASENO]='{0}' and [是否存在]=1 order by id desc";
            // Doubling each single quote keeps the case number inside the quoted SQL literal, so
            // O'1 becomes O''1. A null caseNo is passed through as null so that Replace is never
            // called on it.
            sql = string.Format(sql, caseNo == null ? null : caseNo.Replace("'", "''"));
            int gdid = CityServer.Lawer.DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            // Any scalar that converts to zero or less is treated as no matching case, and the
            // method stops before the feedback call.
            if (gdid <= 0)
            {
                rsData.Exception(new Exception("案件不存在"));
                return rsData;
            }
            // The extra argument 1 selects the two-argument FetchSomeGDAllFeedBack, not the
            // one-argument form used by FetchSomeGDAllFeedBack above.
            ResultDataTable rdt = FeedBackGD.FetchSomeGDAllFeedBack(gdid,1);
            if (rdt == null)
            {
                rsData.Exception(new Exception("案件不存在"));
                return rsData;
            }
            // A ResultCode of zero or less counts as failure, and the module's own message is
            // carried into the returned exception. Success codes such as the 200 in HelloWorld
            // pass this check.
            if (rdt.ResultCode <= 0)
            {
                rsData.Exception(new Exception(rdt.ResultMessage));
                return rsData;
            }
            // The rows are appended to rsData's DataList before Success is set, so a successful
            // reply holds exactly the module's entries.
            rsData.DataList.AddRange(rdt.DataList);
            rsData.Success();
            return rsData;
        }

        /// <summary>
        /// Runs the same case-number lookup as PDAFetchFeedback, so both resolve the same id, but
        /// it loads the flow records instead of the feedback.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "PDAFetchProcedure?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public ResultData<string> PDAFetchProcedure(string caseNo)
        {
            ResultData<string> rsData = new ResultData<string>();
            // Kept identical to the query in PDAFetchFeedback, so that both endpoints pick the
            // same highest id for a given case number.
            string sql = "select top(1) id from [CIV_GD_WX_CASELIST] where [CASENO]='{0}' and [是否存在]=1 order by id desc";
            sql = string.Format(sql, caseNo == null ? null : caseNo.Replace("'", "''"));
            int gdid = CityServer.Lawer.DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (gdid <= 0)
            {
                rsData.Exception(new Exception("案件不存在"));
                return rsData;
            }
            // Uses the same Flow.FetchSomeGDFlows call as FetchSomeGDFlows, now with the id found
            // above.
            ResultDataTable rdt = Flow.FetchSomeGDFlows(gdid);
            if (rdt == null)
            {
                rsData.Exception(new Exception("案件不存在"));
                return rsData;
            }
            if (rdt.ResultCode <= 0)
            {
                rsData.Exception(new Exception(rdt.ResultMessage));
                return rsData;
            }
            rsData.DataList.AddRange(rdt.DataList);
            rsData.Success();
            return rsData;
        }

        /// <summary>
        /// Forwards the case number to PDAInteractiveModule and returns its string unchanged.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "GET", UriTemplate = "PDADrawBack?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.NeedLogin)]
        public string PDADrawBack(string caseNo)
        {
            return PDAInteractiveModule.PDADrawBack(caseNo);
        }
        #endregion PDA交互
    }
}
