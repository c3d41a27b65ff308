/*
 * Counts the current user's open cases in the two pipe project flows for a tip badge.
 * EventManageOper.GetCurrentUserDoingBox receives the user ID as text, page 1 of up to 10000 rows
 * sorted by ID0 descending, and both flow names in one comma-separated string.
 */
using System.Collections.Generic;
using CityWorkFlow;
using CitySupport;
using CityServer.LogManager;
using Robot;
using TelnoDex;
namespace PelraRel
{
    public class pipeDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip) 
        {
            string mstrReturn, mstrDesc;
            int total = 0, pageCount = 0;

            //声明正在运行工程的对象，得到其需要的数据
            //P12 【管道工程】【办理过程查询-工程领取】我的消息 //13032 39014【14202】
           
                TelnoDex.EventManageOper manwayOper = new TelnoDex.EventManageOper();
                
                List<TelnoDex.CaseItem> mManwayInfos = manwayOper.GetCurrentUserDoingBox(userID.ToString(), 10000, 1, "ID0", "desc"
                    , "", "", "", "", "管道工程招标流程,管道工程自建流程", "", "", "", "", "", "", out total, out mstrDesc, out mstrReturn, "");


            // A non-blank error string returns false and leaves tip unchanged. Otherwise tip.Count
            // takes the out total.
            if (!string.IsNullOrWhiteSpace(mstrReturn) || pageCount < 0)
            {
                return false;
            }
            tip.Count = total;
            return true;
        }
        
    }
}
