/*
 * Counts the current user's 户表报装 cases for a tip badge through
 * EventManageOper.GetCurrentUserDoingBoxForBHHB. It requests page 1 of up to 10000 rows sorted by
 * ID0 descending and stores the out total in tip.Count.
 */
using System.Collections.Generic;
using CityWorkFlow;
using CitySupport;
using CityServer.LogManager;
using Robot;
using TelnoDex;
namespace PelraRel
{
    public class waterDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip) 
        {
           /* 功能号：39008 【办理状态查询表】_系统初始化 -我的消息查询（户表报装） */

            string mstrReturn, mstrDesc;
            int total = 0, pageCount = 0;

            //声明正在运行工程的对象，得到其需要的数据
            TelnoDex.EventManageOper manwayOper = new TelnoDex.EventManageOper();

            // This call matches the one in overTimeCaseNotification, except that the last string
            // argument is empty instead of "1".
            List<TelnoDex.ProjectItem> projectItems = manwayOper.GetCurrentUserDoingBoxForBHHB(userID.ToString(), 10000, 1, "ID0", "desc"
                , "户表报装", "", "", "户表报装流程", "", "", "", "", "", "", ""
                , "", "", out total, out mstrDesc, out mstrReturn);


          

            if (!string.IsNullOrWhiteSpace(mstrReturn) || pageCount < 0)
            {
                return false;
            }
            tip.Count = total;
            return true;
        }
        
    }
}
