/*
 * Counts the current user's 户表报装 cases for a tip badge through
 * EventManageOper.GetCurrentUserDoingBoxForBHHB. It requests page 1 of up to 10000 rows sorted by
 * ID0 descending and copies the out total into tip.Count.
 */
using System.Collections.Generic;
using CityWorkFlow;
using CitySupport;
using CityServer.LogManager;
using Robot;
using TelnoDex;
namespace PelraRel
{
    public class overTimeCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip) 
        {
            #region 39010 【户表报装】【办理过程】我的消息查询（催办工程） /workshop/Operate_Query.aspx 户表--我的消息--催办户表户表

            string mstrReturn, mstrDesc;
            int total = 0, pageCount = 0;
            TelnoDex.EventManageOper manwayOper = new TelnoDex.EventManageOper();

            // This call matches the one in waterDoingCaseNotification, except that the last string
            // argument is "1" rather than empty.
            List<TelnoDex.ProjectItem> projectItems = manwayOper.GetCurrentUserDoingBoxForBHHB(userID.ToString(), 10000, 1, "ID0", "desc"
                , "户表报装", "", "", "户表报装流程", "", "", "", "", "", "", "", ""
               , "1", out total, out mstrDesc, out mstrReturn);

            if (!string.IsNullOrWhiteSpace(mstrReturn) || pageCount < 0)
            {
                return false;
            }
            tip.Count = total;
            return true;
            #endregion 

        }
        
    }
}
