/*
 * Gives web pages a meeting-review layer over the workflow engine in SysObjects.workflow, and most
 * methods forward their arguments to a matching CaseMeeting_ call and return its result unchanged.
 * The two case-list methods share one private query builder. That builder reads the signed-in user
 * from the page session and, for non-admins, limits the query to the step ID0 values returned by
 * GetUserMeetingStepID0. Both list methods return null when there is no signed-in user or when a
 * non-admin has no such steps. Opinion results from the engine are copied field by field into the
 * nested MeetingOpinion type, so callers never handle the engine's own type.
 */
using System;
using System.Web.UI;
using System.Data;
using MelveTec.UI.Security;

using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// CaseMeeting 的摘要说明
    /// </summary>
    public class CaseMeeting
    {
        /// <summary>
        /// Plain holder for one member's meeting opinion: Opinion carries the engine's Option value
        /// and ExOpinion carries its OpinionEx text. The mapping code in this class fills the
        /// fields one by one and does not use the four-argument constructor.
        /// </summary>
        public class MeetingOpinion
        {
            public int UserID;
            public string UserName;
            public int Opinion;
            public string ExOpinion;
            public MeetingOpinion()
            { }
            public MeetingOpinion(int pUserID, string pUserName, int pOpinion, string pOpinionString)
            {
                 UserID = pUserID;
                 UserName = pUserName;
                 Opinion = pOpinion;
                 ExOpinion = pOpinionString;
            }

        }
        public CaseMeeting()
        {
 
        }

        #region 会议queryobject

        /// <summary>
        /// Returns a paged CaseQuery, or null with TotalNum left at 0 when the session has no user
        /// or a non-admin user has no meeting steps. Example: if GetUserMeetingStepID0 returns
        /// {"12","15"}, the loop builds "12,15," and the trim gives "12,15", so the filter becomes
        /// " AND ID0 in(12,15) ". Admins skip this block, so their query has no ID0 restriction.
        /// </summary>
        private CaseQuery GetUserMeetingCaseListsQuery(System.Web.UI.Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int TotalNum)
        {
            TotalNum = 0;
            CurrentUserInfo currentUserInfo = new CurrentUserInfo(page.Session);
            if (currentUserInfo.IsNULL)
                return null;
            #region 获取用户特殊权限
            string UserCanSeeStepID0s = "";
            if (!currentUserInfo.IsAdmin)//当前用户不是管理员
            {
                string[] StepID0s = GetUserMeetingStepID0(System.Convert.ToInt32(currentUserInfo.UserID));//会议案件中的用户有特权
                if (StepID0s == null || StepID0s.Length == 0)//会议案件中的用户没有特殊会议权限，自然也看不到
                {
                    return null;
                }
                //查找案件中的特权
                foreach (string stepid0 in StepID0s)
                {
                    UserCanSeeStepID0s += stepid0 + ",";
                }
                // The loop ran at least once to reach here, so the string always ends in a comma,
                // which this removes.
                UserCanSeeStepID0s = UserCanSeeStepID0s.Substring(0, UserCanSeeStepID0s.Length - 1);
            }
            #endregion 获取用户特殊权限
            CaseQuery query = new CaseQuery();
            // Restricts the query to the 流转结束 history flag, for admins and non-admins alike.
            query.HistoryTag = (int)CaseHistoryFlag.流转结束;
            if (!string.IsNullOrEmpty(UserCanSeeStepID0s))
                query.SearchExpress = " AND ID0 in(" + UserCanSeeStepID0s + ") ";
            // The caller's condition is appended verbatim after " AND ", so it must be a complete
            // condition on its own.
            if (!string.IsNullOrEmpty(SeachExpress))
                query.SearchExpress += " AND " + SeachExpress;
            query.SortField = OrderField;
            // Callers pass ascending order and the query stores the opposite flag, so true gives
            // IsSortDesc false.
            query.IsSortDesc = (!SortAscending);
            query.PageSize = PageSize;
            query.PageIndex = PageIndex;
            // The total count is taken before the query is returned, so the out value is set even
            // if the caller never fetches a page. The engine's count is narrowed to int.
            TotalNum = (int)query.GetStepNum();
            return query;
        }

        /// <summary>
        /// Returns the ID0 values of the requested page only, or null under the same conditions as
        /// the query builder.
        /// </summary>
        public long[] GetUserMeetingCaseListsID0s(System.Web.UI.Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int TotalNum)
        {

            CaseQuery query= GetUserMeetingCaseListsQuery(page, SeachExpress, PageSize, PageIndex, OrderField, SortAscending, out TotalNum);
            if(query == null)
                return null;
            return query.GetStepID0s();

        }

        /// <summary>
        /// Wraps the requested page's step table in a new DataSet as its only table, and returns
        /// null whenever the query builder does.
        /// </summary>
        public DataSet GetUserMeetingCaseList(System.Web.UI.Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int TotalNum)
        {
            DataTable dt = new DataTable();
            CaseQuery query = GetUserMeetingCaseListsQuery(page, SeachExpress, PageSize, PageIndex, OrderField, SortAscending, out TotalNum);
            if (query == null)
                return null;
            
            DataSet ds = new DataSet();
            ds.Tables.Add(query.GetSteps());
            return ds;
        }
        #endregion 会议queryobject

        #region 会前管理
        /// <summary>
        /// 再次提交到会
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public string SubmitToMeeting(int StepID0,int SubmitUserID)
        {
            // The result string comes straight from the engine; this class adds no checks or
            // translation.
            string result = SysObjects.workflow.CaseMeeting_SubmitToMeeting(StepID0, SubmitUserID);
            return result;
        }
        #endregion 会前管理

        #region 会中管理
        /// <summary>
        /// 会议结束
        /// </summary>
        /// <param name="ID0"></param>
        /// <param name="ResultOpinion"></param>
        /// <returns></returns>
        public string FinishMeeting(int ID0, int ChargeManID, int Result, string ResultOpinion)
        {
            string result = SysObjects.workflow.CaseMeeting_FinishMeeting(ID0, ChargeManID, Result, ResultOpinion);
            return result;
        }

        /// <summary>
        /// 对某一步骤增加【敞前意见】
        /// <para>将owner是user的会议步骤 修改成指定步骤</para>
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="UserID"></param>
        /// <param name="Opinion"></param>
        /// <param name="OpinionEx"></param>
        /// <returns></returns>
        public string SubmitOpinion(int StepID0, int UserID, int Opinion, string OpinionEx)
        {
            string result = SysObjects.workflow.CaseMeeting_SubmitOpinion(StepID0, UserID, Opinion, OpinionEx);
            return result;
        }
        #endregion 会中管理

        #region 会议其他管理

        /// <summary>
        /// 得到用户拥有的特殊会议权限
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetUserMeetingStepID0(int UserID)
        {
            // This result supplies the ID0 values placed into the in(...) filter of the query
            // builder, so each entry must be a numeric ID0 for that filter to be valid.
            string[] result = SysObjects.workflow.CaseMeeting_GetAllMeetingCaseList(UserID);
            return result;
        }

        public string[] GetMeetingMember(int ActiveID)
        {
            string[] result = SysObjects.workflow.CaseMeeting_GetMeetingMember(ActiveID);
            return result;
        }

        /// <summary>
        /// 会议查看状态：会议的状态是正在进行还是会议已经完成
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns>并不需要管是否用户还是监督，只要是用户就需要管理，反之登录就看不到会议页面</returns>
        public bool CheckIsMeetingNow(int MeetingID0)
        {
            // The engine reports whether the meeting is finished, and negating that gives "in
            // progress", so a finished meeting yields false.
            bool result = SysObjects.workflow.CaseMeeting_IsMeetingFinish(MeetingID0);
            return !result;
        }

        /// <summary>
        /// 会议结论是否产生
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        public MeetingOpinion GetMeetingResult(int MeetingID0)
        {
            // Null from the engine means no conclusion exists and is passed on as null. Otherwise
            // the four fields are copied into a new local MeetingOpinion.
            MelveTec.WorkFlowDotNet.MeetingOpinion meetingOpinion = SysObjects.workflow.CaseMeeting_GetMeetingOpinion(MeetingID0);
            if (meetingOpinion != null)
            {
                MeetingOpinion returnObj = new MeetingOpinion();
                returnObj.Opinion = meetingOpinion.Option;
                returnObj.ExOpinion = meetingOpinion.OpinionEx;
                returnObj.UserID = meetingOpinion.UserID;
                returnObj.UserName = meetingOpinion.UserName;
                return returnObj;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取用户的会前意见
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <param name="UserID"></param>
        /// <param name="Opinion"></param>
        /// <returns></returns>
        public string GetUserMeetingOpinion(int MeetingID0,int UserID,out int Opinion)
        {
            // Opinion is set to 0 first so the out value is defined when the engine finds no
            // opinion; in that case the returned text is empty.
            Opinion = 0;
            MelveTec.WorkFlowDotNet.MeetingOpinion meetingOpinion = SysObjects.workflow.CaseMeeting_GetMeetingDetailOpinion(MeetingID0, UserID);
            if (meetingOpinion != null)
            {
                Opinion = meetingOpinion.Option;
                return meetingOpinion.OpinionEx;
            }
            else
                return "";
        }

        /// <summary>
        /// 检查用户是否是负责人
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool CheckIsUserChargeMeeting(int MeetingID0,int UserID)
        {
            bool result = SysObjects.workflow.CaseMeeting_CheckIsUserChargeMeeting(MeetingID0, UserID);
            return result;
        }

        /// <summary>
        /// 检查用户对会议是否有权限
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool CheckUserCanJoinMeeting(int MeetingID0, int UserID)
        {
            bool result = SysObjects.workflow.CaseMeeting_CheckUserCanJoinMeeting(MeetingID0, UserID);
            return result;
        }

        /// <summary>
        /// 检查会议是否存在
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        public bool CheckIsMeetingExist(int MeetingID0)
        {
            bool result = SysObjects.workflow.CaseMeeting_CheckIsMeetingExist(MeetingID0);
            return result;
        }

        /// <summary>
        /// 得到会议组各个用户的意见
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        public MeetingOpinion[] GetMeetingGroupOpinion(int MeetingID0)
        {
            // Both a null list and an empty list from the engine give null, so callers never
            // receive an empty array.
            MelveTec.WorkFlowDotNet.MeetingOpinion[] lists = SysObjects.workflow.CaseMeeting_GetAllMeetingDetailOpinion(MeetingID0);
            if (lists != null && lists.Length>0)
            {
                MeetingOpinion[] result=new MeetingOpinion[lists.Length];
                // i advances with the foreach, so each engine entry lands at the same index in the
                // result.
                int i = 0;
                foreach(MelveTec.WorkFlowDotNet.MeetingOpinion mop in lists)
                {
                    result[i] = new MeetingOpinion();
                    result[i].Opinion = mop.Option;
                    result[i].ExOpinion = mop.OpinionEx;
                    result[i].UserID = mop.UserID;
                    result[i].UserName = mop.UserName;
                    i++;
                }
                return result;
            }
            else
                return null;
        }

        /// <summary>
        /// 是否还允许填写会前意见
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool IsMeetingFinish(int StepID0)
        {
            // Makes the same engine call as CheckIsMeetingNow but returns it without negation, so
            // true means finished.
            bool result= SysObjects.workflow.CaseMeeting_IsMeetingFinish(StepID0);
            return result;
        }

        /// <summary>
        /// 负责人检查会议是否都填写了意见
        /// </summary>
        /// <returns></returns>
        public bool CheckMeetingCanFinish(int MeetingID0)
        {
            bool result = SysObjects.workflow.CaseMeeting_CheckMeetingCanFinish(MeetingID0);
            return result;
        }

        /// <summary>
        /// 检查步骤是否存在会议
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public int CheckeStepHadMeeting(int StepID)
        {
            // The engine's integer answer is returned unchanged.
            return SysObjects.workflow.CaseMeeting_CheckeStepHadMeeting(StepID);
        }
        #endregion 会议其他管理

    }

}
