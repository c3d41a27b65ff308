/*
 * Routes each case-handling, feedback-dictionary and user-coordinate operation to a
 * CaseManageSelveLia or FeedbackDicManager call and hands back the wrapped result. The class keeps
 * no fields and builds a fresh CaseManageSelveLia for each instance-based call, so calls share no
 * state and need no order. Only GongDanInfo and FetchGroupDic assemble their own result objects;
 * the rest return the delegate's result unchanged.
 */
using System;

using CitySvr_Repair_Standard.Entity.CaseManageEntity;
using CitySvr_Repair_Standard.ExceptionHandler;
using CitySvr_Repair_Standard.Entity.SystemManage;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;
using CitySvr_Repair_Standard.Entity.DailyCares;

namespace MapgisCity_BRITENIX_GL
{
    /// <summary>
    /// Implements ICaseManagerREST as a thin pass-through layer, so any checks on the arguments
    /// happen in the delegated classes, not here.
    /// </summary>
    public class CaseManagerREST : ICaseManagerREST
    {
        public ResultWithoutData CaseReceive(int UserID, int CaseID, string Opinion)
        {
            // A new instance per request keeps calls independent, and the other instance-based
            // operations below follow the same pattern.
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseReceive(UserID, CaseID, Opinion);
        }


        public ResultWithoutData CaseArrive(int CaseID, int UserID, FeedbackV2 feedback)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseArrive(CaseID, UserID, feedback);
        }




        public ResultWithoutData CaseDelay(int CaseID, int UserID, string ApplyFinishTime, string Opinion)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseDelay(CaseID, UserID, ApplyFinishTime, Opinion);
        }




        public ResultWithoutData CaseRepair(int CaseID, int UserID, FeedbackV2 feedback)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseRepair(CaseID, UserID, feedback);
        }




        public ResultWithoutData CaseDone(int UserID, int CaseID, long StepID, FeedbackV2 feedback)
        {
            // CaseDone, like several operations further down, is a static member of
            // CaseManageSelveLia, so no instance is created.
            return CaseManageSelveLia.CaseDone(UserID, CaseID, StepID, feedback);
        }




        public ResultWithoutData CaseBack(int UserID, int CaseID, long StepID, string Opinion)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseBack(UserID, CaseID, StepID, Opinion);
        }




        public ResultWithoutData NewMessage(TaskDispatchMessage info)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.NewMessage(info);
        }


        public ResultWithoutData CaseCreateUnAccepted()
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseCreateUnAccepted();
        }



        public ResultWithoutData CaseCreateByTaskCode(string taskCode)
        {
            CaseManageSelveLia oCaseManage = new CaseManageSelveLia();
            return oCaseManage.CaseCreateByTaskCode(taskCode);
        }
       



        public ResultData<MapgisCity_BRITENIX_GL.Code.DAL.LevelItem> FetchFeedbackDic()
        {
            return MapgisCity_BRITENIX_GL.Code.DAL.FeedbackDicManager.FetchFeedbackDic();
        }



        public ResultWithoutData CaseFeedback(MapgisCity_BRITENIX_GL.Code.DAL.FeedbackInfo info)
        {
            return MapgisCity_BRITENIX_GL.Code.DAL.FeedbackDicManager.CaseFeedback(info);
        }

        public Results<CaseItemV2> GongDanInfo(string CaseID)
        {
            Results<CaseItemV2> aResult = new Results<CaseItemV2>();
            // These starting values never reach the client, because the called method must assign
            // both out parameters before it returns.
            string errMsg = "";
            string statusCode = "";
            // The case item comes back as the return value, while the status code and error text
            // arrive through out parameters. Both are copied into say so the client gets all three
            // together.
            aResult.getMe = CaseManageSelveLia.GongDanInfo(CaseID, out statusCode, out errMsg);
            aResult.say.errMsg = errMsg;
            aResult.say.statusCode = statusCode;
            return aResult;
        }
        /// <summary>
        /// 创建上报事件和派遣信息
        /// </summary>
        public ResultWithoutData CreatedlAndpq(string uid, MapgisCity_BRITENIX_GL.Code.Model.ReportInfo reportInfo)
        {
            return CaseManageSelveLia.CreatedlAndpq(uid, reportInfo);
        }

        public ResultData<string> FetchGroupDic(string group)
        {

            ResultData<string> result = new ResultData<string>();
            try
            {
                // The fetched string is the only entry this call adds to DataList, and Success
                // runs only if the fetch does not throw.
                result.DataList.Add(MapgisCity_BRITENIX_GL.Code.DAL.FeedbackDicManager.FetchDicFromServer(group, 5000));
                result.Success();
            }
            catch (Exception ex)
            {
                // A failure is recorded in the result instead of propagating, so the caller still
                // gets a response object and nothing is added to DataList.
                result.Exception(ex);
            }

            return result;
        }

        public  ResultWithoutData FinishEvent()
        {
              return CaseManageSelveLia.FinishEvent();
        }


        //接单之后处理结案事件
        public ResultWithoutData HandOverFinishCase()
        {
            return CaseManageSelveLia.HandOverFinishCase();
        }
        public ResultWithoutData ConvertUserInfoXY(string oid)
        {
            return CaseManageSelveLia.ConvertUserInfoXY(oid);
        }

        /// <summary>
        /// Takes the same oid argument as ConvertUserInfoXY but routes it to the separate V2
        /// member.
        /// </summary>
        public ResultWithoutData ConvertUserInfoXYV2(string oid)
        {
            return CaseManageSelveLia.ConvertUserInfoXYV2(oid);
        }
    }
}
